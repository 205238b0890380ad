using System.Windows;

using QuateLix.Dialogs;


namespace QuateLix.Backup
{
    /// <summary>
    /// Dialog that lists backup errors, based on a <see cref="DialogWindow"/>.
    /// </summary>
    public partial class ErrorsDlg : DialogWindow
    {
        #region Protected Members

        /// <summary>
        /// Holds whatever list was last set, or null until a list is assigned.
        /// </summary>
        protected BackupErrorsList _errors;

        #endregion Protected Members
        #region Constructors

        /// <summary>
        /// Constructs this <see cref="ErrorsDlg"/>.
        /// </summary>
        public ErrorsDlg() 
            : base()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Accessors

        /// <summary>
        /// The setter only stores the list. It raises no change notification, and nothing in this
        /// class fills PART_ListView from it.
        /// </summary>
        public BackupErrorsList Errors
        {
            get
            {
                return _errors;
            }
            set
            {
                _errors = value;
            }
        }

        #endregion Accessors

        #region Event Handlers 

        #endregion Event Handlers
    }
}
