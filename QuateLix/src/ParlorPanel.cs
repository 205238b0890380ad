namespace QuateLix
{
    /// <summary>
    /// The pages of the wizard (WizardForm).
    /// </summary>
    public enum ParlorPanel
    {
        Welcome,
        Settings,
        Backup,
        Install
    }

    /// <summary>
    /// The pages of the main window (TabbedForm).
    /// </summary>
    public enum TabbedFormPanel
    {
        Home,
        Backup,
        Retrieve,
        DriveSettings,
        AdvancedDriveSettings,
        AdvancedSoftwareSettings
    }

    public delegate void DelegateNoArgs();
}
