namespace QuateLix.Properties
{
    /// <summary>
    /// The program's user settings, kept per user by the .NET settings store.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public long BackOffScanDuration
        {
            get { return ((long)(this["BackOffScanDuration"])); }
            set { this["BackOffScanDuration"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public long BackOffScanInterval
        {
            get { return ((long)(this["BackOffScanInterval"])); }
            set { this["BackOffScanInterval"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DesiredRetrieveFolder
        {
            get { return ((string)(this["DesiredRetrieveFolder"])); }
            set { this["DesiredRetrieveFolder"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DontShowFAT32WarningDialog
        {
            get { return ((bool)(this["DontShowFAT32WarningDialog"])); }
            set { this["DontShowFAT32WarningDialog"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DontShowStopBackupDialog
        {
            get { return ((bool)(this["DontShowStopBackupDialog"])); }
            set { this["DontShowStopBackupDialog"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DontShowStopRetrieveDialog
        {
            get { return ((bool)(this["DontShowStopRetrieveDialog"])); }
            set { this["DontShowStopRetrieveDialog"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DontShowSwitchingBackupPlanDialog
        {
            get { return ((bool)(this["DontShowSwitchingBackupPlanDialog"])); }
            set { this["DontShowSwitchingBackupPlanDialog"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public System.Collections.Specialized.StringCollection DriveDiagnostics
        {
            get { return ((System.Collections.Specialized.StringCollection)(this["DriveDiagnostics"])); }
            set { this["DriveDiagnostics"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        public double FileFolderGridSplitterPosition
        {
            get { return ((double)(this["FileFolderGridSplitterPosition"])); }
            set { this["FileFolderGridSplitterPosition"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FileFolderMode
        {
            get { return ((bool)(this["FileFolderMode"])); }
            set { this["FileFolderMode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IdleBackupOnly
        {
            get { return ((bool)(this["IdleBackupOnly"])); }
            set { this["IdleBackupOnly"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public System.Collections.Specialized.StringCollection RegisteredDrives
        {
            get { return ((System.Collections.Specialized.StringCollection)(this["RegisteredDrives"])); }
            set { this["RegisteredDrives"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RetrieveCompleted
        {
            get { return ((bool)(this["RetrieveCompleted"])); }
            set { this["RetrieveCompleted"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SoftwareUpdateText
        {
            get { return ((bool)(this["SoftwareUpdateText"])); }
            set { this["SoftwareUpdateText"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool StartOnDriveInsertion
        {
            get { return ((bool)(this["StartOnDriveInsertion"])); }
            set { this["StartOnDriveInsertion"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://support.example/contact?src=app")]
        public string Url_ContactUs
        {
            get { return ((string)(this["Url_ContactUs"])); }
            set { this["Url_ContactUs"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://support.example/?src=app")]
        public string Url_ObvoVik
        {
            get { return ((string)(this["Url_ObvoVik"])); }
            set { this["Url_ObvoVik"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://support.example/manual?src=app")]
        public string Url_OnlineUserManual
        {
            get { return ((string)(this["Url_OnlineUserManual"])); }
            set { this["Url_OnlineUserManual"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://support.example/services?src=app")]
        public string Url_Services
        {
            get { return ((string)(this["Url_Services"])); }
            set { this["Url_Services"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int VersionsToKeep
        {
            get { return ((int)(this["VersionsToKeep"])); }
            set { this["VersionsToKeep"] = value; }
        }
    }
}
