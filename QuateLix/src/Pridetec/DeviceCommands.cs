namespace QuateLix.Pridetec
{
    /// <summary>
    /// The commands of the drive service, as CommandHeader carries them.
    /// </summary>
    public enum DeviceCommands : uint
    {
        GetDeviceAbbreviated = 1,
        EncryptionGetStatus,
        EncryptionSetPassword,
        EncryptionChangePassword,
        EncryptionRemovePassword,
        EncryptionUnlock,
        EncryptionResetKey,
        HandyStoreXfer,
        DisplayLabelXfer,
        OperationsPageXfer,
        DeviceConfigurationPageXfer,
        StandByTimerXfer,
        SelfTest,
        SelfTestResults,
        SelfTestSmartData
    }
}
