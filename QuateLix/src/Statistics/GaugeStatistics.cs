using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WDBackupService;
using WDRulesService;
using QuateLix.Controls;
using QuateLix.Converters;
using WDUtilities;
using Microsoft.Win32;

namespace QuateLix.Statistics
{
    #region Class

    /// <summary>
    /// A model used to track backup usage on a device by breaking data up
    /// into categories and computing their sum to derive a total.
    /// </summary>
    public partial class GaugeStatistics : IComparable<GaugeStatistics>, IEquatable<GaugeStatistics>, INotifyPropertyChanged
    {
        #region IComparabe, IEquatable

        /// <summary>
        /// Sort the renderer by it's source and destination volume which is
        /// effectively a key to a row in the database.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(GaugeStatistics other)
        {
            // Two gauges are the same row when "Source+Destination" matches. string.Format writes
            // a null source or destination as an empty string, so null and empty compare alike.
            // The shared list is kept in this order, and BinarySearch relies on it.
            string thisKey = string.Format("{0}+{1}", Source, Destination);
            string thatKey = string.Format("{0}+{1}", other.Source, other.Destination);
            return thisKey.CompareTo(thatKey);
        }

        /// <summary>
        /// Sort the renderer by it's source and destination volume which is
        /// effectively a key to a row in the database.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(GaugeStatistics other)
        {
            // This uses the same key as CompareTo, so equality and sort order agree when the list
            // is searched.
            string thisKey = string.Format("{0}+{1}", Source, Destination);
            string thatKey = string.Format("{0}+{1}", other.Source, other.Destination);
            return thisKey.Equals(thatKey);
        }

        #endregion

        #region Gauge Properties

        /// <summary>
        /// The name and letter of the source volume, can be empty.
        /// </summary>
        public string Source { get; private set; }

        /// <summary>
        /// The name and letter of the destination volume.
        /// </summary>
        public string Destination { get; private set; }

        /// <summary>
        /// Used to track used capacity for the Category.
        /// </summary>
        public Statistic Documents { get; private set; }

        /// <summary>
        /// Used to track used capacity for the Category.
        /// </summary>
        public Statistic Mail { get; private set; }

        /// <summary>
        /// Used to track used capacity for the Category.
        /// </summary>
        public Statistic Movies { get; private set; }

        /// <summary>
        /// Used to track used capacity for the Category.
        /// </summary>
        public Statistic Music { get; private set; }

        /// <summary>
        /// Used to track used capacity for the Category.
        /// </summary>
        public Statistic Other { get; private set; }

        /// <summary>
        /// Used to track used capacity for the Category.
        /// </summary>
        public Statistic Pictures { get; private set; }

        /// <summary>
        /// Used to capacity used to backing up the FileFolder.
        /// </summary>
        public Statistic FileFolder { get; private set; }

        /// <summary>
        /// Used to track capacity used by the system.
        /// </summary>
        public Statistic Excluded { get; private set; }

        /// <summary>
        /// Used to track capacity used by non-backed up files/folders.
        /// </summary>
        public Statistic Additional { get; private set; }
        #endregion

        /// <summary>
        /// Notify the dependency properties on this object that the gauge
        /// has changed. Bindings for Image, Label, Text and Visiblilty are
        /// updated. The items that are updated are xaml bound to instances
        /// of this class that hold a reference to the statistics.
        /// </summary>
        public void Notify()
        {            
            // The tally, backup and error totals are computed from the category statistics and
            // have no setters. The view only refreshes them when these names are raised.
            // ExcludedText is included because it depends on IsFileFolder.
            OnPropertyChanged("ExcludedText");
            OnPropertyChanged("BytesTally");
            OnPropertyChanged("FilesTally");
            OnPropertyChanged("BytesBackup");
            OnPropertyChanged("FilesBackup");
            OnPropertyChanged("BytesError");
            OnPropertyChanged("FilesError");
            OnPropertyChanged("VisibilityError");
        }

        #region Backup Preference

        /// <summary>
        /// Perform a dynamic two way binding when the preference is changed. When the user toggles between
        /// File/Folder and Category via a preference the backup rules remain unchanged. One manifestation of
        /// the rules can be summarized by the Exclude checkbox which is synched to the respective statistic
        /// category.
        /// </summary>
        public bool IsFileFolder
        {
            get
            {
                return _isFileFolder;
            }
            set
            {
                // This is raised even when the value is unchanged. Every total depends on the
                // mode, so Notify re-raises them all.
                _isFileFolder = value;
                OnPropertyChanged("IsFileFolder");
                Notify();

            }
        } protected bool _isFileFolder;
        #endregion

        #region Visibilty Bindings

        /// <summary>
        /// Returns an aggregated value of all the category file tally properties
        /// depending on the current preference of the file/folder and category gauge modes.
        /// </summary>
        public long FilesTally
        {
            get
            {
                long sum = 0;

                // In file/folder mode the FileFolder statistic stands alone and its exclusion flag
                // is not consulted. In category mode excluded categories are left out of the sum.
                // For example, Documents 10, Mail 5 (excluded) and Music 3 give 13 files.
                if (IsFileFolder)
                {
                    sum = (long)FileFolder.FilesTally;
                }
                else
                {
                    if (!Documents.IsExcluded)
                        sum += (long)Documents.FilesTally;
                    if (!Mail.IsExcluded)
                        sum += (long)Mail.FilesTally;
                    if (!Movies.IsExcluded)
                        sum += (long)Movies.FilesTally;
                    if (!Music.IsExcluded)
                        sum += (long)Music.FilesTally;
                    if (!Other.IsExcluded)
                        sum += (long)Other.FilesTally;
                    if (!Pictures.IsExcluded)
                        sum += (long)Pictures.FilesTally;
                }
                return sum;
            }
        }

        /// <summary>
        /// Returns ane aggregated value of all the category bytes tally properties
        /// depending on the current preference of the file/folder and category
        /// gauge modes
        /// </summary>
        public long BytesTally
        {
            get
            {
                long sum = 0;

                // Same rule as FilesTally: FileFolder alone, or the sum of the non-excluded
                // categories. Values are stored unsigned and cast to long for binding.
                if (IsFileFolder)
                {
                    sum = (long)FileFolder.BytesTally;
                }
                else
                {
                    if (!Documents.IsExcluded)
                        sum += (long)Documents.BytesTally;
                    if (!Mail.IsExcluded)
                        sum += (long)Mail.BytesTally;
                    if (!Movies.IsExcluded)
                        sum += (long)Movies.BytesTally;
                    if (!Music.IsExcluded)
                        sum += (long)Music.BytesTally;
                    if (!Other.IsExcluded)
                        sum += (long)Other.BytesTally;
                    if (!Pictures.IsExcluded)
                        sum += (long)Pictures.BytesTally;
                }
                return sum;
            }
        }

        /// <summary>
        /// Returns ane aggregated value of all the cateogry files backup properties
        /// depending on the current preference of the file/folder and category gauge modes
        /// </summary>
        public long FilesBackup
        {
            get
            {
                long sum = 0;

                // Backed-up counts follow the same mode rule, so switching IsFileFolder changes
                // which statistic the destination gauge totals.
                if (IsFileFolder)
                {
                    sum = (long)FileFolder.FilesBackup;
                }
                else
                {
                    if (!Documents.IsExcluded)
                        sum += (long)Documents.FilesBackup;
                    if (!Mail.IsExcluded)
                        sum += (long)Mail.FilesBackup;
                    if (!Movies.IsExcluded)
                        sum += (long)Movies.FilesBackup;
                    if (!Music.IsExcluded)
                        sum += (long)Music.FilesBackup;
                    if (!Other.IsExcluded)
                        sum += (long)Other.FilesBackup;
                    if (!Pictures.IsExcluded)
                        sum += (long)Pictures.FilesBackup;
                }

                return sum;
            }
        }

        /// <summary>
        /// Returns ane aggregated value of all the cateogry bytes backup properties
        /// depending on the current preference of the file/folder and category gauge modes
        /// </summary>
        public long BytesBackup
        {
            get
            {
                long sum = 0;

                // An excluded category contributes nothing here, even when its own BytesBackup is
                // nonzero.
                if (IsFileFolder)
                {
                    sum = (long)FileFolder.BytesBackup;
                }
                else
                {
                    if (!Documents.IsExcluded)
                        sum += (long)Documents.BytesBackup;
                    if (!Mail.IsExcluded)
                        sum += (long)Mail.BytesBackup;
                    if (!Movies.IsExcluded)
                        sum += (long)Movies.BytesBackup;
                    if (!Music.IsExcluded)
                        sum += (long)Music.BytesBackup;
                    if (!Other.IsExcluded)
                        sum += (long)Other.BytesBackup;
                    if (!Pictures.IsExcluded)
                        sum += (long)Pictures.BytesBackup;
                }

                return sum;
            }
        }

        /// <summary>
        /// Returns number of files failed to backup.
        /// </summary>
        public long FilesError
        {
            get { return _filesError; }
            set
            {
                // VisibilityError is derived from _filesError, so it is raised together with
                // FilesError. A change to BytesError alone never changes the error button.
                if (value != _filesError)
                {
                    _filesError = value;
                    OnPropertyChanged("FilesError");
                    OnPropertyChanged("VisibilityError");
                }
            }
        }
        protected long _filesError;

        /// <summary>
        /// Returns size of files that failed to backup
        /// </summary>
        public long BytesError
        {
            get { return _bytesError; }
            set
            {
                if (value != _bytesError)
                {
                    _bytesError = value;
                    OnPropertyChanged("BytesError");
                }
            }
        }
        protected long _bytesError;

        /// <summary>
        /// Returns a visibility that is associated with a button for showing
        /// a list of files whose copy during backup failed.
        /// </summary>
        public Visibility VisibilityError
        {
            get
            {
                // A count of zero or less hides the error button, and any positive count shows it.
                if (_filesError <= 0)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Determines if a Tally event is active based on dynamic preference between
        /// FileFolder mode states.
        /// </summary>
        public bool IsTallyActive
        {
            get
            {
                return _isTallyActive;
            }
            set
            {
                // This is raised on every assignment, as with IsFileFolder.
                _isTallyActive = value;
                OnPropertyChanged("IsTallyActive");
            }
        }
        protected bool _isTallyActive;

        /// <summary>
        /// This text describes the counts and sizes of the files/folders on a volume
        /// that are excluded from the current backup. It represents a catch all to encapsulate
        /// a collection of categories that are supported and uncategorized files.
        /// </summary>
        public string ExcludedText
        {
            get
            {
                // Category mode labels the remainder as system, and file/folder mode labels it as
                // excluded. Notify re-raises this when the mode changes.
                return IsFileFolder ? "BACKUP_CATEGORY_EXCLUDED" : "BACKUP_CATEGORY_SYSTEM";
            }
        }
        #endregion

        #region Bindings

        /// <summary>
        /// Returns a data binding for text property of text block within the
        /// Category property of the Category object to indicate what text 
        /// should be displayed by the source volume gauge.
        /// </summary>
        public Binding CategoryTextBinding { get; private set; }

        /// <summary>
        /// Returns a data binding for text property of text block within the
        /// BytesTallyBinding property of the Category object to indicate how
        /// many bytes to display by the source volume gauge.
        /// </summary>
        public Binding BytesTallyBinding { get; private set; }

        /// <summary>
        /// Returns a data binding for text property of text block within the
        /// FilesTallyBinding property of the Category object to indicate how
        /// many files to display by the source volume gauge.
        /// </summary>
        public Binding FilesTallyBinding { get; private set; }

        /// <summary>
        /// Returns a data binding for text property of text block within the
        /// BytesCategoryBackup property of the Category object to indicate 
        /// how many bytes to display by the destination volume gauge.
        /// </summary>
        public Binding BytesBackupBinding { get; private set; }

        /// <summary>
        /// Returns a data binding for text property of text block within the
        /// FilesCategoryBackup property of the Category object to indicate 
        /// how many files to display by the destination volume gauge.
        /// </summary>
        public Binding FilesBackupBinding { get; private set; }

        /// <summary>
        /// Returns a data binding for text property of text block within the
        /// MoreDetailsType property of the HyperLink object to indicate whether
        /// the backup has files with errors.
        /// </summary>
        public Binding BytesErrorBinding { get; private set; }

        /// <summary>
        /// Returns a data binding for text property of text block within the
        /// MoreStatistics property of the HyperLink object to indicate whether
        /// the backup has files with errors.
        /// </summary>
        public Binding FilesErrorBinding { get; private set; }

        /// <summary>
        /// Visibility indicating whether or not the backup has errors. A visualization for tracking non-copied
        /// files due to access related failures.
        /// </summary>
        public Binding VisibilityErrorBinding { get; private set; }
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// An instantiating client can subscribe callbacks to the underlying gauge statistics.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handler for propertiy change events against instances of this object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards changes from the child Statistic objects the constructor subscribes to. The
            // total names match the child names, so they are re-raised one to one.
            switch (e.PropertyName)
            {
                case "BytesTally":
                case "FilesTally":
                case "BytesBackup":
                case "FilesBackup":
                    {
                        OnPropertyChanged(e.PropertyName);
                        break;
                    }
                // IsActive or IsExcluded on a category changes which statistics the sums include,
                // so all four totals are re-raised. Any other child property is ignored here.
                case "IsActive":
                case "IsExcluded":
                    {
                        OnPropertyChanged("BytesTally");
                        OnPropertyChanged("FilesTally");
                        OnPropertyChanged("BytesBackup");
                        OnPropertyChanged("FilesBackup");
                        break;
                    }
            }

        }

        /// <summary>
        /// Raise a property change event.
        /// </summary>
        /// <param name="name"></param>
        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        /// <summary>
        /// The requested file/folder display mode.
        /// </summary>
        public bool? WantFileFolder { get; set; }
    }
    #endregion
}
