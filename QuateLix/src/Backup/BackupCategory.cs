/*
 * Holds one backup category's selection as two flags: a pending IsSelected and a committed
 * IsSelectedCommitted, alongside descriptive and automation fields. CommitSelected copies pending
 * to committed and RollbackSelected copies it back, so IsSelectedChanged shows whether an edit is
 * outstanding.
 */
using QuateLix.Controls;
using System.ComponentModel;
using WDUtilities;
using WDLocale;
using WDIO;
using System.Windows;
using System.IO.IsolatedStorage;
using QuateLix.Utilities;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Security.Permissions;

namespace QuateLix.Backup
{
    public class BackupCategory : ContentCategory
    {
        private bool _isActive;
        /// <summary>
        /// True while pending and committed differ. For example, committed false and selected true
        /// gives true; either CommitSelected or RollbackSelected then makes it false.
        /// </summary>
        public bool IsSelectedChanged
        {
            get
            {
                return IsSelected == IsSelectedCommitted ? false:true;
            }
        }
        public bool IsActive
        {
            get { return _isActive; }
            set 
            {   
                // Raises PropertyChanged only on an actual change, as IsSelected and
                // IsSelectedCommitted also do.
                if(value!=_isActive) {
                    _isActive = value;
                    OnPropertyChanged("IsActive");
                }
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;

                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private bool _isSelectedCommitted;
        public bool IsSelectedCommitted
        {
            get { return _isSelectedCommitted; }
            set
            {
                if (value != _isSelectedCommitted)
                {
                    _isSelectedCommitted = value;

                    OnPropertyChanged("IsSelectedCommitted");
                }
            }
        }

        public string Description
        {
            get;
            set;
        }

        public string CategoryID
        {
            get;
            set;
        }

        public int AutomationId
        {
            get;
            set;
        }
        public string AutomationName
        {
            get;
            set;
        }

        public void CommitSelected()
        {
            IsSelectedCommitted = IsSelected;
        }

        /// <summary>
        /// Undoes an uncommitted toggle by restoring the last committed value; IsSelected notifies
        /// only if the value really differs.
        /// </summary>
        public void RollbackSelected()
        {
            IsSelected = IsSelectedCommitted;
        }

    }
}
