/*
 * Builds and wires a backup-usage gauge for one source and destination pair. The constructor
 * creates the per-category Statistic objects and subscribes to seven of them, so their changes
 * come back as changes to the summed totals. It also creates one-way bindings whose source is the
 * gauge itself, makes sure tally rules exist, and starts a tally for a non-empty source. The Bind
 * overloads then attach those bindings to text blocks or gauge controls. Each one first clears the
 * element's old bindings, and chooses backup values for the destination side or tally values for
 * the source side.
 */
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
    public partial class GaugeStatistics
    {
        #region Constructor

        /// <summary>
        /// SetBindings calls this only when no existing gauge matches the Source+Destination key,
        /// and then inserts the new gauge into the list at the position BinarySearch finds, using
        /// CompareTo's ordering.
        /// </summary>
        public GaugeStatistics(string source, string destination)
        {
            // Two converters serve every binding: the first handles all file-count bindings and
            // the second all byte bindings.
            var int64ToFormatedString = new Int64ToFormatedStringConverter();
            var bytesToFormatedString = new BytesToFormattedStringConverter();

            #region Initialize Category Model

            this.Source = source;
            this.Destination = destination;
            // No handler can be attached to PropertyChanged yet, so the events this setter raises
            // go nowhere; SetVisibility later sets the real mode from the stored preference.
            this.IsFileFolder = false;

            this.Documents = new Statistic(CategoryFlags.Documents);
            this.Mail = new Statistic(CategoryFlags.Mail);
            this.Movies = new Statistic(CategoryFlags.Movies);
            this.Music = new Statistic(CategoryFlags.Music);
            this.Other = new Statistic(CategoryFlags.Other);
            this.Pictures = new Statistic(CategoryFlags.Pictures);
            // FileFolder is the only statistic the summed getters read while IsFileFolder is true;
            // otherwise they add up the six categories that are not excluded.
            this.FileFolder = new Statistic(CategoryFlags.All);
            // Excluded and Additional are not subscribed below, so changes to them never raise the
            // summed properties. SetSourceUsedCapacity and SetDestinationUsedCapacity write their
            // BytesTally directly.
            this.Excluded = new Statistic(CategoryFlags.None);
            this.Excluded.VisibilitySource = Visibility.Visible;

            this.Additional = new Statistic(CategoryFlags.None);
            this.Additional.VisibilityDestination = Visibility.Visible;

            // Each change is routed to OnPropertyChanged(object, args). Count changes are
            // re-raised under the same name, and IsActive or IsExcluded changes re-raise all four
            // totals. For example, excluding Mail removes its bytes from BytesTally, and the UI is
            // told about it.
            this.Documents.PropertyChanged += OnPropertyChanged;
            this.Mail.PropertyChanged += OnPropertyChanged;
            this.Movies.PropertyChanged += OnPropertyChanged;
            this.Music.PropertyChanged += OnPropertyChanged;
            this.Other.PropertyChanged += OnPropertyChanged;
            this.Pictures.PropertyChanged += OnPropertyChanged;
            this.FileFolder.PropertyChanged += OnPropertyChanged;

            #endregion

            #region Initialize Bindings

            // Left and right category labels
            CategoryTextBinding = new Binding("ExcludedText");
            // OneWay is used because every bound property is either computed or has a non-public
            // setter; the UI never writes back.
            CategoryTextBinding.Mode = BindingMode.OneWay;
            // Setting Source explicitly makes the binding independent of the target element's
            // DataContext.
            CategoryTextBinding.Source = this;


            // Number of files
            FilesTallyBinding = new Binding("FilesTally");
            FilesTallyBinding.Mode = BindingMode.OneWay;
            FilesTallyBinding.Converter = int64ToFormatedString;
            // File counts pass this format parameter to the converter; the byte bindings pass
            // none.
            FilesTallyBinding.ConverterParameter = "#,0";
            FilesTallyBinding.Source = this;

            // Bytes
            BytesTallyBinding = new Binding("BytesTally");
            BytesTallyBinding.Mode = BindingMode.OneWay;
            BytesTallyBinding.Converter = bytesToFormatedString;
            BytesTallyBinding.Source = this;

            // Number of files backed up
            FilesBackupBinding = new Binding("FilesBackup");
            FilesBackupBinding.Mode = BindingMode.OneWay;
            FilesBackupBinding.Converter = int64ToFormatedString;
            FilesBackupBinding.ConverterParameter = "#,0";
            FilesBackupBinding.Source = this;

            // Bytes backed up
            BytesBackupBinding = new Binding("BytesBackup");
            BytesBackupBinding.Mode = BindingMode.OneWay;
            BytesBackupBinding.Converter = bytesToFormatedString;
            BytesBackupBinding.Source = this;

            // Number of files on error
            FilesErrorBinding = new Binding("FilesError");
            FilesErrorBinding.Mode = BindingMode.OneWay;
            FilesErrorBinding.Converter = int64ToFormatedString;
            FilesErrorBinding.ConverterParameter = "#,0";
            FilesErrorBinding.Source = this;

            // Bytes on error
            BytesErrorBinding = new Binding("BytesError");
            BytesErrorBinding.Mode = BindingMode.OneWay;
            BytesErrorBinding.Converter = bytesToFormatedString;
            BytesErrorBinding.Source = this;

            // Error summary button
            VisibilityErrorBinding = new Binding("VisibilityError");
            VisibilityErrorBinding.Mode = BindingMode.OneWay;
            VisibilityErrorBinding.Source = this;

            // Create the category tally rules for the source volume if they do not exist yet.
            var rulesEngineProxy = new RulesEngineProxy();
            // This check runs for the current user even when the source is empty, whereas the
            // tally below is skipped in that case.
            if (!rulesEngineProxy.HasCategoryTallyRules(Environment.UserName, source))
            {
                rulesEngineProxy.SetCategoryTallyRules(Environment.UserName, source);
            }

            // Results come back through OnTally, which writes FilesTally and BytesTally on the
            // category statistics of every gauge whose Source matches, including gauges for other
            // destinations.
            if (!String.IsNullOrEmpty(Source))
                QuickTally.DoTally(Environment.UserName, Source);


            #endregion
        }

        #endregion

        #region Bind

        /// <summary>
        /// Bind and update the UI layer for file and file size for backup destinations and file errors.
        /// </summary>
        /// <param name="files"></param>
        /// <param name="bytes"></param>
        /// <param name="filesError"></param>
        /// <param name="bytesError"></param>
        /// <param name="IsDestination"></param>
        protected void Bind(FrameworkElement files, FrameworkElement bytes, FrameworkElement filesError, FrameworkElement bytesError, bool IsDestination)
        {
            // The destination side shows backed-up counts plus the error labels. The source side
            // shows tallies and leaves the error elements untouched.
            if (IsDestination)
            {
                // Clearing first drops any binding to an earlier gauge when SetBindings runs again
                // for a reopened view, before the new binding is attached.
                BindingOperations.ClearAllBindings(files);
                files.SetBinding(TextBlock.TextProperty, FilesBackupBinding);
                BindingOperations.ClearAllBindings(bytes);
                bytes.SetBinding(TextBlock.TextProperty, BytesBackupBinding);

                BindingOperations.ClearAllBindings(filesError);
                filesError.SetBinding(TextBlock.TextProperty, FilesErrorBinding);
                // Both error labels share this visibility, which is Collapsed while FilesError is
                // zero or less, so the bytes label stays hidden even when BytesError is not zero.
                filesError.SetBinding(TextBlock.VisibilityProperty, VisibilityErrorBinding);

                BindingOperations.ClearAllBindings(bytesError);
                bytesError.SetBinding(TextBlock.TextProperty, BytesErrorBinding);
                bytesError.SetBinding(TextBlock.VisibilityProperty, VisibilityErrorBinding);
            }
            else
            {
                BindingOperations.ClearAllBindings(files);
                files.SetBinding(TextBlock.TextProperty, FilesTallyBinding);
                BindingOperations.ClearAllBindings(bytes);
                bytes.SetBinding(TextBlock.TextProperty, BytesTallyBinding);
            }
        }
        #endregion

        #region Bind 1

        /// <summary>
        /// Bind and update the UI layer for excluded and additional non-value added gauge 
        /// categories.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="IsDestination"></param>
        protected void Bind(DiskGaugeContent category, bool IsDestination)
        {
            // The destination shows Additional, which is used space beyond the backed-up bytes.
            // The source shows Excluded, which is used space beyond the tallied categories.
            var statistics = (IsDestination) ? this.Additional : this.Excluded;

            // A gauge control can be rebound to another gauge's statistics, so its old bindings
            // are removed first.
            BindingOperations.ClearAllBindings(category);

            category.SetBinding(DiskGaugeContent.FilesProperty, statistics.FilesTallyBinding);
            category.SetBinding(DiskGaugeContent.UsedCapacityProperty, statistics.BytesTallyBinding);

            category.SetBinding(DiskGaugeContent.BytesBackedUpProperty, statistics.BytesBackupBinding);
            category.SetBinding(DiskGaugeContent.FilesBackedUpProperty, statistics.FilesBackupBinding);

            category.SetBinding(DiskGaugeContent.IsActiveProperty, statistics.IsActiveBinding);
            category.SetBinding(DiskGaugeContent.IsExcludedProperty, statistics.IsExcludedBinding);

            if (IsDestination)
            {
                category.SetBinding(DiskGaugeContent.VisibilityProperty, statistics.VisibilityDestinationBinding);
            }
            else
            {
                category.SetBinding(DiskGaugeContent.VisibilityProperty, statistics.VisibilitySourceBinding);
                // Only the source side gets the label. ExcludedText switches with IsFileFolder,
                // and Notify re-raises it whenever the mode changes.
                category.SetBinding(DiskGaugeContent.CategoryProperty, CategoryTextBinding);
            }
        }
        #endregion

        #region Bind 3

        /// <summary>
        /// Bind and update the UI layer for six essential backup categories. Documents, Mail, Movies,
        /// Music, Other and Pictures.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="type"></param>
        /// <param name="IsDestination"></param>
        /// <param name="IsHomeTab"></param>
        protected void Bind(DiskGaugeContent category, WDRulesService.CategoryFlags type, bool IsDestination, bool IsHomeTab)
        {
            // This stays null for any type not listed, such as None; nothing is then bound, and
            // the control keeps its previous bindings.
            Statistic statistics = null;

            switch (type)
            {
                // SetBindings passes All for one category ID, so that control follows FileFolder,
                // the statistic used in file/folder mode.
                case CategoryFlags.All:
                    {
                        statistics = this.FileFolder;
                        break;
                    }
                case CategoryFlags.Documents:
                    {
                        statistics = this.Documents;
                        break;
                    }
                case CategoryFlags.Mail:
                    {
                        statistics = this.Mail;
                        break;
                    }
                case CategoryFlags.Movies:
                    {
                        statistics = this.Movies;
                        break;
                    }
                case CategoryFlags.Music:
                    {
                        statistics = this.Music;
                        break;
                    }
                case CategoryFlags.Other:
                    {
                        statistics = this.Other;
                        break;
                    }
                case CategoryFlags.Pictures:
                    {
                        statistics = this.Pictures;
                        break;
                    }
            }

            // The clear happens inside this check, so an unmatched type leaves the control's
            // existing bindings in place instead of leaving it unbound.
            if (statistics != null)
            {

                BindingOperations.ClearAllBindings(category);
                category.SetBinding(DiskGaugeContent.FilesProperty, statistics.FilesTallyBinding);
                category.SetBinding(DiskGaugeContent.UsedCapacityProperty, statistics.BytesTallyBinding);

                category.SetBinding(DiskGaugeContent.BytesBackedUpProperty, statistics.BytesBackupBinding);
                category.SetBinding(DiskGaugeContent.FilesBackedUpProperty, statistics.FilesBackupBinding);

                category.SetBinding(DiskGaugeContent.IsActiveProperty, statistics.IsActiveBinding);
                category.SetBinding(DiskGaugeContent.IsExcludedProperty, statistics.IsExcludedBinding);

                if (IsDestination)
                {
                    // On the home tab the control follows VisibilityDestinationHome; elsewhere it
                    // follows VisibilityDestination. SetVisibility sets both from whether the
                    // category is selected.
                    category.SetBinding(DiskGaugeContent.VisibilityProperty, IsHomeTab ? statistics.VisibilityDestinationHomeBinding : statistics.VisibilityDestinationBinding);
                }
                else
                {
                    // The source side follows VisibilitySource, which SetVisibility makes Visible
                    // for every category reported for the pair, selected or not.
                    category.SetBinding(DiskGaugeContent.VisibilityProperty, statistics.VisibilitySourceBinding);
                }
            }
        }
        #endregion
    }
}
