using QuateLix.Model;

namespace QuateLix.Panels
{
    /// <summary>
    /// Status event args for a setup panel that also carry the registration details in progress.
    /// </summary>
    public class RegistrationStatusEventArgs:PanelStatusEventArgs
    {
        /// <summary>
        /// Holds the registrationi nformation for the device being registered and the account to associate it with.
        /// </summary>
        private RegistrationInfo _info;

        /// <summary>
        /// RegistrationInfo is not set here, so it stays null until a caller assigns it after
        /// construction.
        /// </summary>
        public RegistrationStatusEventArgs(string message, bool isError)
            : base(message, isError)
        {
            
        }

        /// <summary>
        /// Holds the registration information for the device being registered and the account to associate it with.
        /// </summary>
        public RegistrationInfo RegistrationInfo
        {
            get { return _info; }
            set { _info = value; }
        }
    }
}
