using System;
using System.Threading;
using System.Windows.Forms;
using QuateLix.Gartelix;
using QuateLix.Pridetec;
using QuateLix.Utilities;

namespace QuateLix
{
    /// <summary>
    /// Start of the Windows Forms program: FORM=WIZARD (with DRIVE=&lt;letter&gt; and TASK=INSTALL|BACKUP|SETTINGS)
    /// opens the wizard, otherwise the main window (VIEW=SHOW_IN_TRAY starts it in the tray). A second copy
    /// shows the first one's window and ends. Program owns the tray icon; the main window hands it its menu.
    /// </summary>
    public static class Program
    {
        private const string Mutex_NAME = "QuateLixWinFormsApplication";
        private const string ExitEvent_NAME = "QuateLixWinFormsExit";
        private const string ExitedEvent_NAME = "QuateLixWinFormsExited";

        private static SmartWareApplicationContext _context;
        private static Mutex _mutex;

        /// <summary>
        /// Named manual-reset events: exit asks the main window to end (its tray menu's Exit sets it, as may
        /// another program), exited is signalled once the program ends.
        /// </summary>
        public static IntPtr hExitEvent = IntPtr.Zero;
        public static IntPtr hExitedEvent = IntPtr.Zero;

        /// <summary>
        /// The tray icon; TabbedForm gives it its menu and open handler.
        /// </summary>
        public static NotifyIcon TrayIcon { get; private set; }

        /// <summary>
        /// The one open help window (Panels.InfoWindow sets and clears it).
        /// </summary>
        public static Form InfoWindow { get; set; }

        /// <summary>
        /// Set when the wizard's settings close to open the main window normally.
        /// </summary>
        public static bool ContinueToHome { get; set; }

        public static Form MainForm
        {
            get { return _context.CurrentForm; }
        }

        public static bool ShuttingDown
        {
            get { return _context != null && _context.ShuttingDown; }
        }

        public static string ApplicationStartupPath
        {
            get { return Application.StartupPath; }
        }

        [STAThread]
        public static void Main()
        {
            // A second copy hands over to the first: it shows the first one's window and ends.
            Mutex running;
            if (Mutex.TryOpenExisting(Mutex_NAME, out running))
            {
                running.Dispose();
                WinApi.PostMessage(WinApi.HWND_BROADCAST, WinApi.WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            hExitEvent = WinApi.CreateEvent(IntPtr.Zero, true, false, ExitEvent_NAME);
            hExitedEvent = WinApi.CreateEvent(IntPtr.Zero, true, false, ExitedEvent_NAME);

            // What the windows expect to exist: the drive service's client, the backup engine and the fonts.
            PridetecServer.CreateInstance();
            BackupEngine.CreateInstance();
            FontMgr.CreateInstance();

            TrayIcon = new NotifyIcon();
            TrayIcon.Icon = QuateLix.Properties.Resources.SW_Application_Icon;
            TrayIcon.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_QUATELIX");

            Form firstForm;
            if (String.Compare(CommandLineArgumentsMgr.Lookup("FORM", "TABBED"), "WIZARD", true) == 0)
            {
                firstForm = new WizardForm(CommandLineArgumentsMgr.Lookup("DRIVE"), CommandLineArgumentsMgr.Lookup("TASK"));
            }
            else
            {
                firstForm = new TabbedForm(CommandLineArgumentsMgr.Lookup("TASK"));
            }

            _context = new SmartWareApplicationContext(firstForm);
            Application.Run(_context);

            TrayIcon.Dispose();
            if (!_context.ShuttingDown)
            {
                BackupEngine.Release();
            }
            WinApi.SetEvent(hExitedEvent);
        }

        /// <summary>
        /// Taken once a window is shown, so a second copy started from then on hands over to this one.
        /// </summary>
        public static void CreateApplicationMutex()
        {
            if (null == _mutex)
            {
                _mutex = new Mutex(true, Mutex_NAME);
            }
        }

        /// <summary>
        /// The wizard has closed: the main window takes over (in the tray unless the wizard cleared VIEW), and its
        /// panels are no longer the wizard's.
        /// </summary>
        public static void OnContinueToHome(object sender, EventArgs e)
        {
            CommandLineArgumentsMgr.SetKeyValue("FORM", "TABBED");
            _context.CurrentForm = new TabbedForm(String.Empty);
        }
    }
}
