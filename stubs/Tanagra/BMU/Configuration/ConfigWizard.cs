// Stand-in for the outside engine Tanagra: ConfigWizard, the engine's own plan wizard (a window; not shown by the stand-in).
using System;
using System.Collections;
using Tanagra.DataClad;

namespace Tanagra.BMU.Configuration
{
    public delegate void ConfigWizardProviderCreatedEventHandler(object sender, ProviderCreatedEventArgs e);

    [Serializable]
    public class ProviderCreatedEventArgs : EventArgs
    {
        private readonly string providerInstanceID;

        public ProviderCreatedEventArgs(string providerInstanceID)
        {
            this.providerInstanceID = providerInstanceID;
        }

        public string ProviderInstanceID
        {
            get { return providerInstanceID; }
        }
    }

    public static class ConfigWizard
    {
        /// <summary>
        /// The wizard's window is not part of the stand-in: it answers as a wizard that was closed
        /// without a plan (false).
        /// </summary>
        public static bool RunConfigWizard(ProcessingRules defaults, Hashtable configInfo, bool firstTime, bool showUserApps,
            ConfigWizardProviderCreatedEventHandler providerCreated, object owner)
        {
            return false;
        }
    }
}
