/*
 * Carries the state of a backup run for display. It holds file and byte counts for selected,
 * backed-up and not-backed-up data, source and destination capacities, status flags, a message and
 * label strings. Most count and status setters raise PropertyChanged only when the value changes.
 * IsSelected, IsActive, IsExpanded and the four capacity setters notify on every assignment.
 * Auto-properties such as BytesToBackUp, IsBackingUp, IsTalling and the header and button texts
 * raise nothing.
 */
using System.ComponentModel;
using QuateLix.Controls;
using System.Windows;
using QuateLix.Utilities;
using WDLocale;
using WDUtilities;
using WDIO;
using System.Windows.Automation.Peers;

namespace QuateLix.Backup
{
    public class BackupInformation : NotificationInformation
    {
        #region Member Variables
        private ActiveStatus _isActive = ActiveStatus.NotActive;
        private bool _isUpgrading = false;
        private bool _isSelectedChanged = false;
        private bool _isSelected;
        #endregion

        #region Constructor
        /// <summary>
        /// Fills the automation id and name exposed by NotificationInformation; both are the same
        /// fixed values for every instance.
        /// </summary>
        public BackupInformation()
            : base()
        {
            NotificationAutomationId = 2999;
            NotificationAutomationName = "BackupNotification";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");                
            }
        }

        /// <summary>
        /// The equality guard means assigning the current value raises no PropertyChanged; the
        /// count and byte properties below follow the same pattern.
        /// </summary>
        public bool IsUpgrading
        {
            get { return _isUpgrading; }
            set
            {
                if (value != _isUpgrading)
                {
                    _isUpgrading = value;
                    OnPropertyChanged("IsUpgrading");
                }
            }
        }

        /// <summary>
        /// Says what is active: nothing (0), a category (1), or a file or folder (2). NotActive is
        /// the backing field's starting value.
        /// </summary>
        public enum ActiveStatus
        {
            NotActive = 0,
            Category = 1,
            FileFolder = 2
        };

        /// <summary>
        /// A three-way ActiveStatus rather than a boolean, despite its name; it notifies on every
        /// assignment.
        /// </summary>
        public ActiveStatus IsActive
        {
            get { return _isActive; }
            set { _isActive = value; OnPropertyChanged("IsActive"); }
        }

        private long _retrievedBytes;
        public long RetrievedBytes
        {
            get { return _retrievedBytes; }
            set
            {
                if (value != _retrievedBytes)
                {
                    _retrievedBytes = value;
                    OnPropertyChanged("RetrievedBytes");
                }
            }
        }

        private long _retrievedFiles;
        public long RetrievedFiles
        {
            get { return _retrievedFiles; }
            set
            {
                if (value != _retrievedFiles)
                {
                    _retrievedFiles = value;
                    OnPropertyChanged("RetrievedFiles");
                }
            }
        }

        private long _systemBytes;
        public long SystemBytes
        {
            get
            {
                return _systemBytes;
            }
            set
            {
                if (value != _systemBytes)
                {
                    _systemBytes = value;
                    OnPropertyChanged("SystemBytes");
                }
            }
        }

        private long _additionalBytes;
        public long AdditionalBytes
        {
            get
            {
                return _additionalBytes;
            }
            set
            {
                if (value != _additionalBytes)
                {
                    _additionalBytes = value;
                    OnPropertyChanged("AdditionalBytes");
                }
            }
        }

        /// <summary>
        /// A stored flag set by callers, unlike BackupCategory.IsSelectedChanged, which is computed
        /// from two selection flags.
        /// </summary>
        public bool IsSelectedChanged
        {
            get { return _isSelectedChanged; }
            set
            {
                if (value != _isSelectedChanged)
                {
                    _isSelectedChanged = value;
                    OnPropertyChanged("IsSelectedChanged");
                }
            }
        }

        private long _filesSelectedForBackup;
        public long FilesSelectedForBackup
        {
            get { return _filesSelectedForBackup; }
            set
            {
                if (value != _filesSelectedForBackup)
                {
                    _filesSelectedForBackup = value;
                    OnPropertyChanged("FilesSelectedForBackup");
                }
            }
        }

        private long _bytesSelectedForBackup;
        public long BytesSelectedForBackup
        {
            get { return _bytesSelectedForBackup; }
            set
            {
                if (value != _bytesSelectedForBackup)
                {
                    _bytesSelectedForBackup = value;
                    OnPropertyChanged("BytesSelectedForBackup");
                }
            }
        }

        private long _filesNotBackedUp;
        public long FilesNotBackedUp
        {
            get { return _filesNotBackedUp; }
            set
            {
                if (value != _filesNotBackedUp)
                {
                    _filesNotBackedUp = value;
                    OnPropertyChanged("FilesNotBackedUp");
                }
            }
        }

        private long _bytesNotBackedUp;
        public long BytesNotBackedUp
        {
            get { return _bytesNotBackedUp; }
            set
            {
                if (value != _bytesNotBackedUp)
                {
                    _bytesNotBackedUp = value;
                    OnPropertyChanged("BytesNotBackedUp");
                }
            }
        }

        private long _filesBackedUp;
        public long FilesBackedUp
        {
            get { return _filesBackedUp; }
            set
            {
                if (value != _filesBackedUp)
                {
                    _filesBackedUp = value;
                    OnPropertyChanged("FilesBackedUp");
                }
            }
        }

        /// <summary>
        /// Auto-property with no notification, so a binding to it is not told when it changes.
        /// </summary>
        public long BytesToBackUp
        {
            get;
            set;
        }

        private long _bytesBackedUp;
        public long BytesBackedUp
        {
            get { return _bytesBackedUp; }
            set
            {
                if (value != _bytesBackedUp)
                {
                    _bytesBackedUp = value;
                    OnPropertyChanged("BytesBackedUp");
                }
            }
        }

        /// <summary>
        /// Each capacity starts at 0 and notifies on every assignment, so repeating the same figure
        /// still raises PropertyChanged.
        /// </summary>
        private long _sourceFreeCapacity = 0;
        public long SourceFreeCapacity
        {
            get
            {
                return _sourceFreeCapacity;
            }
            set
            {
                _sourceFreeCapacity = value;
                OnPropertyChanged("SourceFreeCapacity");
            }
        }

        private long _destinationFreeCapacity = 0;
        public long DestinationFreeCapacity
        {
            get
            {
                return _destinationFreeCapacity;
            }
            set
            {
                _destinationFreeCapacity = value;
                OnPropertyChanged("DestinationFreeCapacity");
            }
        }

        private long _sourceTotalCapacity = 0;
        public long SourceTotalCapacity
        {
            get
            {
                return _sourceTotalCapacity;
            }
            set
            {
                _sourceTotalCapacity = value;
                OnPropertyChanged("SourceTotalCapacity");
            }
        }

        private long _destinationTotalCapacity = 0;
        public long DestinationTotalCapacity
        {
            get
            {
                return _destinationTotalCapacity;
            }
            set
            {
                _destinationTotalCapacity = value;
                OnPropertyChanged("DestinationTotalCapacity");
            }
        }

        public string Message
        {
            get 
            {
                return _message;
            }
            set 
            {
                // String != compares by value, so assigning an equal string held in another object
                // raises no notification; changing between null and text does notify.
                if (value != _message)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Backing field for Message, declared after its property; it starts null.
        /// </summary>
        string _message;

        /// <summary>
        /// The label texts are plain auto-properties, so a value set after a binding has read it is
        /// not passed on through PropertyChanged.
        /// </summary>
        public string ViewFilesText
        {
            get;
            set;
        }

        public string FilesNotBackedUpText
        {
            get;
            set;
        }

        public string BytesNotBackedUpText
        {
            get;
            set;
        }

        public string ApplyChangesText
        {
            get;
            set;
        }

        public string RevertChangesText
        {
            get;
            set;
        }

        public string PauseBackupText
        {
            get;
            set;
        }
        public string ResumeBackupText
        {
            get;
            set;
        }

        public string ComputerNameText
        {
            get;
            set;
        }

        public string TextHeaderFolder
        {
            get;
            set;
        }

        public string TextHeaderFile
        {
            get;
            set;
        }

        public string TextHeaderSize
        {
            get;
            set;
        }

        public string TextHeaderType
        {
            get;
            set;
        }

        public string TextHeaderDate
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the other label texts, this one notifies on change, so mode text set later
        /// reaches bound controls.
        /// </summary>
        string _backupModeText;
        public string BackupModeText
        {
            get
            {
                return _backupModeText;
            }
            set
            {
                if (value != _backupModeText)
                {
                    _backupModeText = value;
                    OnPropertyChanged("BackupModeText");
                }
            }
        }

        /// <summary>
        /// IsBackingUp and IsTalling are plain flags: code reading them gets the current value, but
        /// bound UI is not notified of changes.
        /// </summary>
        public bool IsBackingUp
        {
            get;
            set;
        }

        public bool IsTalling
        {
            get;
            set;
        }

        private bool _isExpanded;

        /// <summary>
        /// Notifies on every set, even when unchanged.
        /// </summary>
        public bool IsExpanded
        {
            get 
            { 
                return _isExpanded; 
            }
            set 
            { 
                _isExpanded = value;    
                OnPropertyChanged("IsExpanded"); 
            }
        }

        #endregion
    }
}
