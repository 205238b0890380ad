namespace QuateLix.Backup
{
    /// <summary>
    /// What RulesEngineProxy.IsBlacklisted checks (its last argument); 0 checks a file.
    /// </summary>
    public static class BlacklistCheckTypes
    {
        public const uint DIRECTORIES = 0x10;
    }
}
