using System.Windows.Input;

namespace QuateLix.Controls
{
    /// <summary>
    /// The routed commands of the drive context menus (Home) and of the backup page. The pages
    /// that bind them decide what they do.
    /// </summary>
    public static class CommandLibrary
    {
        public static readonly RoutedUICommand Properties = new RoutedUICommand("Properties", "Properties", typeof(CommandLibrary));
        public static readonly RoutedUICommand Dashboard = new RoutedUICommand("Dashboard", "Dashboard", typeof(CommandLibrary));
        public static readonly RoutedUICommand Explorer = new RoutedUICommand("Explorer", "Explorer", typeof(CommandLibrary));
        public static readonly RoutedUICommand LearningCenter = new RoutedUICommand("LearningCenter", "LearningCenter", typeof(CommandLibrary));
        public static readonly RoutedUICommand MapDriveLetter = new RoutedUICommand("MapDriveLetter", "MapDriveLetter", typeof(CommandLibrary));
        public static readonly RoutedUICommand CreateShortcut = new RoutedUICommand("CreateShortcut", "CreateShortcut", typeof(CommandLibrary));
        public static readonly RoutedUICommand ShutDown = new RoutedUICommand("ShutDown", "ShutDown", typeof(CommandLibrary));
        public static readonly RoutedUICommand Alerts = new RoutedUICommand("Alerts", "Alerts", typeof(CommandLibrary));
        public static readonly RoutedUICommand SafeRemove = new RoutedUICommand("SafeRemove", "SafeRemove", typeof(CommandLibrary));

        public static readonly RoutedUICommand StartBackup = new RoutedUICommand("StartBackup", "StartBackup", typeof(CommandLibrary));
        public static readonly RoutedUICommand PauseBackup = new RoutedUICommand("PauseBackup", "PauseBackup", typeof(CommandLibrary));
        public static readonly RoutedUICommand ToggleBackupMode = new RoutedUICommand("ToggleBackupMode", "ToggleBackupMode", typeof(CommandLibrary));
    }
}
