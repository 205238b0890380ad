// Stand-in for the outside engine Tanagra: the provider's settings panel (its window left out) that commits a plan's destination.
using System;
using System.IO;
using Tanagra.DataClad.Providers;
using Tanagra.Utility;

namespace Tanagra.DataClad.UI
{
    public enum ProcessingRulesAction
    {
        Include,
        Exclude
    }

    public class ProviderConfigPanelContainer
    {
        private Guid providerType;
        private string backupPath;

        public void SetProvider(Guid providerType, string backupPath)
        {
            this.providerType = providerType;
            this.backupPath = backupPath;
        }

        /// <summary>
        /// Writes the provider type and destination into the settings; a destination folder that
        /// doesn't exist throws DirectoryNotFoundException.
        /// </summary>
        public void CommitConfiguration(XMLSettings.Settings settings, RuleTask task, bool silent)
        {
            if (backupPath == null || !Directory.Exists(backupPath))
            {
                throw new DirectoryNotFoundException("Backup destination not found: " + backupPath);
            }
            settings.SaveSettingStr("Instance", "ProviderTypeID", providerType.ToString());
            settings.SaveSettingStr("ProviderSettings", "dest", backupPath);
        }
    }
}
