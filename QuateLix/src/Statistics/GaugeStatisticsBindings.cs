using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WDBackupService;
using WDRulesService;
using QuateLix.Controls;
using QuateLix.Converters;
using WDLocale;
using WDUtilities;
using Microsoft.Win32;

namespace QuateLix.Statistics
{
    public partial class GaugeStatistics
    {
        #region Delegates

        #region Tally Event
        /// <summary>
        /// Raised when the first volume tally is received.
        /// </summary>
        public static event EventHandler<EventArgs> OnTallyStarted;

        /// <summary>
        /// Raised when the last volume tally is received.
        /// </summary>
        public static event EventHandler<EventArgs> OnTallyCompleted;
        #endregion

        #region Active Event
        /// <summary>
        /// Raised when a backup becomes active.
        /// </summary>
        public static event EventHandler<EventArgs> OnBackupActive;

        /// <summary>
        /// Raised when a backup becomes inactive.
        /// </summary>
        public static event EventHandler<EventArgs> OnBackupInActive;
        #endregion
        #endregion

        /// <summary>
        /// Indicates whether the given volume is currently tallying.
        /// </summary>
        public static bool TallyActive(string bstrVolume)
        {
            // The key pairs the volume with an empty destination, so this reports the source-only
            // gauge. A volume with no such gauge reports false. Locking needs _statistics to
            // exist, which SetBindings ensures by calling Initialize.
            lock (_statistics as ICollection)
            {
                var key = string.Format("{0}+{1}", bstrVolume, string.Empty);

                foreach (var gauge in _statistics)
                {
                    var temp = string.Format("{0}+{1}", gauge.Source, gauge.Destination);
                    if (key.Equals(temp))
                    {
                        return gauge.IsTallyActive;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handle volume tally activity events. Counts the active tallies and marks the gauge
        /// of the source volume as tallying or not.
        /// </summary>
        /// <param name="bstrUser">The user the event applies to.</param>
        /// <param name="bstrVolume">The source volume the event applies to.</param>
        /// <param name="isActive">Whether the tally is active.</param>
        private static void OnVolumeTallyActive(string bstrUser, string bstrVolume, bool isActive)
        {
            // Service events arrive for every user, and only those for the current Windows account
            // are applied.
            if (Environment.UserName.Equals(bstrUser))
            {
                // Counts volumes whose tally is running. OnTallyStarted fires when the count
                // reaches 1 and OnTallyCompleted when it returns to 0. Any other count raises
                // nothing.
                _activeVolumeTallies += (isActive) ? 1 : -1;
                switch (_activeVolumeTallies)
                {
                    case 0:
                        {
                            // These static events carry a null sender.
                            if (OnTallyCompleted != null)
                                OnTallyCompleted(null, new EventArgs());
                            break;
                        }
                    case 1:
                        {
                            if (OnTallyStarted != null)
                                OnTallyStarted(null, new EventArgs());
                            break;
                        }
                }

                // Only the source-only gauge, with an empty destination, holds the tally flag, and
                // only the first match is updated.
                lock (_statistics as ICollection)
                {
                    var key = string.Format("{0}+{1}", bstrVolume, string.Empty);

                    foreach (var gauge in _statistics)
                    {
                        var temp = string.Format("{0}+{1}", gauge.Source, gauge.Destination);
                        if (key.Equals(temp))
                        {
                            gauge.IsTallyActive = isActive;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles volume tally events. This code is always expected to run after the LoadVolumeGauges
        /// function. The statistics are populated when that function runs and updates to the xaml binding
        /// are therefore re-notified here.
        /// </summary>
        /// <param name="bstrUser">The user and source volume the rule applies to.</param>
        /// <param name="bstrVolume">The user and source volume the rule applies to.</param>
        /// <param name="dwFlags">The rule category the event applies to.</param>
        /// <param name="files">The file count for the event.</param>
        /// <param name="bytes">The file size for the event.</param>
        private static void OnTally(string bstrUser, string bstrVolume, short dwFlags, long files, long bytes)
        {
            if (Environment.UserName.Equals(bstrUser))
            {

                lock (_statistics as ICollection)
                {
                    var key = string.Format("{0}+{1}", bstrVolume, string.Empty);

                    foreach (var gauge in _statistics)
                    {
                        // The destination is left out of this comparison, so every gauge on the
                        // source volume receives the tally, whatever its destination.
                        var temp = string.Format("{0}+{1}", gauge.Source, string.Empty);
                        if (key.Equals(temp))
                        {
                            Statistic statistic = null;

                            // A flag that is not one of the six categories, such as All or None,
                            // matches no statistic, and the tally is dropped.
                            switch ((CategoryFlags)dwFlags)
                            {
                                case CategoryFlags.Documents:
                                    {
                                        statistic = gauge.Documents;
                                        break;
                                    }
                                case CategoryFlags.Mail:
                                    {
                                        statistic = gauge.Mail;
                                        break;
                                    }
                                case CategoryFlags.Movies:
                                    {
                                        statistic = gauge.Movies;
                                        break;
                                    }
                                case CategoryFlags.Music:
                                    {
                                        statistic = gauge.Music;
                                        break;
                                    }
                                case CategoryFlags.Other:
                                    {
                                        statistic = gauge.Other;
                                        break;
                                    }
                                case CategoryFlags.Pictures:
                                    {
                                        statistic = gauge.Pictures;
                                        break;
                                    }
                            }

                            if (statistic != null)
                            {
                                // Counts arrive as long and are stored as ulong, so they are
                                // expected to be non-negative.
                                statistic.FilesTally = (ulong)files;
                                statistic.BytesTally = (ulong)bytes;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines the backup active status.
        /// </summary>
        private static bool IsBackupActive { get; set; }

        /// <summary>
        /// Called to update backup target activation
        /// </summary>
        /// <param name="isActive"></param>
        private static void OnActive(bool isActive)
        {
            // Exactly one of the two events is raised per call, with a null sender.
            IsBackupActive = isActive;
            if (isActive)
            {
                if (OnBackupActive != null)
                    OnBackupActive(null, new EventArgs());
            }
            else
            {
                if (OnBackupInActive != null)
                    OnBackupInActive(null, new EventArgs());
            }
        }

        /// <summary>
        /// Handles backup statistics events for a source and destination volume pair.
        /// </summary>
        private static void OnStatistics(string bstrUser, string bstrSource, string bstrDestination, uint InitialCategories,
            long FileFolderBytes_S, long FileFolderFiles_S, long FileFolderBytes_D, long FileFolderFiles_D,
            long DocumentBytes_S, long DocumentFiles_S, long DocumentBytes_D, long DocumentFiles_D,
            long MailBytes_S, long MailFiles_S, long MailBytes_D, long MailFiles_D,
            long MovieBytes_S, long MovieFiles_S, long MovieBytes_D, long MovieFiles_D,
            long MusicBytes_S, long MusicFiles_S, long MusicBytes_D, long MusicFiles_D,
            long OtherBytes_S, long OtherFiles_S, long OtherBytes_D, long OtherFiles_D,
            long PictureBytes_S, long PictureFiles_S, long PictureBytes_D, long PictureFiles_D,
            long ErrorBytes_D, long ErrorFiles_D)
        {
            if (Environment.UserName.Equals(bstrUser))
            {
                // Matches only the exact source and destination pair. An event for a pair that has
                // no gauge is dropped.
                var key = string.Format("{0}+{1}", bstrSource, bstrDestination);
                GaugeStatistics gauge = null;

                lock ((_statistics) as ICollection)
                {
                    foreach (var temp in _statistics)
                    {
                        var value = string.Format("{0}+{1}", temp.Source, temp.Destination);
                        if (key.Equals(value))
                        {
                            gauge = temp;
                            break;
                        }
                    }
                }

                // Values are written after the lock is released. The lock guards list membership,
                // not the statistic values.
                if (gauge != null)
                {
                    gauge.BytesError = ErrorBytes_D;
                    gauge.FilesError = ErrorFiles_D;

                    // File/folder backup is always marked as having completed its initial pass.
                    // Each category reads its own bit of InitialCategories.
                    gauge.FileFolder.IsInitialBackupCompleted = true;
                    // The _S arguments feed the BackupTally fields, and the _D arguments feed the
                    // backed-up fields.
                    gauge.FileFolder.BytesBackupTally = (ulong)FileFolderBytes_S;
                    gauge.FileFolder.FilesBackupTally = (ulong)FileFolderFiles_S;
                    gauge.FileFolder.BytesBackup = (ulong)FileFolderBytes_D;
                    gauge.FileFolder.FilesBackup = (ulong)FileFolderFiles_D;

                    // Bits are 0x01 Documents, 0x02 Mail, 0x04 Movies, 0x08 Music, 0x10 Other and
                    // 0x20 Pictures. For example, 0x05 marks only Documents and Movies as
                    // initially backed up.
                    gauge.Documents.IsInitialBackupCompleted = 0 != (InitialCategories & 0x01);
                    gauge.Documents.BytesBackupTally = (ulong)DocumentBytes_S;
                    gauge.Documents.FilesBackupTally = (ulong)DocumentFiles_S;
                    gauge.Documents.BytesBackup = (ulong)DocumentBytes_D;
                    gauge.Documents.FilesBackup = (ulong)DocumentFiles_D;

                    gauge.Mail.IsInitialBackupCompleted = 0 != (InitialCategories & 0x02);
                    gauge.Mail.BytesBackupTally = (ulong)MailBytes_S;
                    gauge.Mail.FilesBackupTally = (ulong)MailFiles_S;
                    gauge.Mail.BytesBackup = (ulong)MailBytes_D;
                    gauge.Mail.FilesBackup = (ulong)MailFiles_D;

                    gauge.Movies.IsInitialBackupCompleted = 0 != (InitialCategories & 0x04);
                    gauge.Movies.BytesBackupTally = (ulong)MovieBytes_S;
                    gauge.Movies.FilesBackupTally = (ulong)MovieFiles_S;
                    gauge.Movies.BytesBackup = (ulong)MovieBytes_D;
                    gauge.Movies.FilesBackup = (ulong)MovieFiles_D;

                    gauge.Music.IsInitialBackupCompleted = 0 != (InitialCategories & 0x08);
                    gauge.Music.BytesBackupTally = (ulong)MusicBytes_S;
                    gauge.Music.FilesBackupTally = (ulong)MusicFiles_S;
                    gauge.Music.BytesBackup = (ulong)MusicBytes_D;
                    gauge.Music.FilesBackup = (ulong)MusicFiles_D;

                    gauge.Other.IsInitialBackupCompleted = 0 != (InitialCategories & 0x10);
                    gauge.Other.BytesBackupTally = (ulong)OtherBytes_S;
                    gauge.Other.FilesBackupTally = (ulong)OtherFiles_S;
                    gauge.Other.BytesBackup = (ulong)OtherBytes_D;
                    gauge.Other.FilesBackup = (ulong)OtherFiles_D;

                    gauge.Pictures.IsInitialBackupCompleted = 0 != (InitialCategories & 0x20);
                    gauge.Pictures.BytesBackupTally = (ulong)PictureBytes_S;
                    gauge.Pictures.FilesBackupTally = (ulong)PictureFiles_S;
                    gauge.Pictures.BytesBackup = (ulong)PictureBytes_D;
                    gauge.Pictures.FilesBackup = (ulong)PictureFiles_D;
                }
            }
        }

        /// <summary>
        /// Stops all running tallies; none runs before the first SetBindings.
        /// </summary>
        public static void StopTallies()
        {
            if (QuickTally != null)
            {
                QuickTally.StopTallies();
            }
        }
        #region GetFilesError

        /// <summary>
        /// Returns files error count given by the source and destination volumes.
        /// </summary>
        /// <param name="SourceVolume">The source volume.</param>
        /// <param name="DestinationVolume">The destination volume.</param>
        /// <returns>The file errors.</returns>
        public static long GetFilesError(string SourceVolume, string DestinationVolume)
        {
            // Returns 0 when no gauge matches the pair.
            var filesError = 0L;
            GaugeStatistics gauge = null;

            lock (_statistics as ICollection)
            {
                var key = string.Format("{0}+{1}", SourceVolume, DestinationVolume);
                foreach (var temp in _statistics)
                {
                    var value = string.Format("{0}+{1}", temp.Source, temp.Destination);
                    if (key.Equals(value))
                    {
                        gauge = temp;
                        break;
                    }
                }
            }

            if (gauge != null)
            {
                filesError = gauge.FilesError;
            }

            return filesError;
        }
        #endregion

        #region GetBytesTally

        /// <summary>
        /// Returns tally bytes given by the source and destination volumes.
        /// </summary>
        /// <param name="SourceVolume">The source volume.</param>
        /// <param name="DestinationVolume">The destination volume.</param>
        /// <returns>The tally bytes.</returns>
        public static long GetBytesTally(string SourceVolume, string DestinationVolume)
        {
            // Returns 0 for an unknown pair. Otherwise it returns the total, which follows the
            // gauge's current file/folder mode.
            var tallyBytes = 0L;
            GaugeStatistics gauge = null;

            lock (_statistics as ICollection)
            {
                var key = string.Format("{0}+{1}", SourceVolume, DestinationVolume);
                foreach (var temp in _statistics)
                {
                    var value = string.Format("{0}+{1}", temp.Source, temp.Destination);
                    if (key.Equals(value))
                    {
                        gauge = temp;
                        break;
                    }
                }
            }

            if (gauge != null)
            {
                tallyBytes = gauge.BytesTally;
            }

            return tallyBytes;
        }
        #endregion

        #region GetBytesBackup

        /// <summary>
        /// Returns bytes backup given by the source and destination volumes.
        /// </summary>
        /// <param name="SourceVolume">The source volume.</param>
        /// <param name="DestinationVolume">The destination volume.</param>
        /// <returns>The back up bytes.</returns>
        public static long GetBytesBackup(string SourceVolume, string DestinationVolume)
        {
            // Returns 0 for an unknown pair. Otherwise it returns the mode-dependent backed-up
            // total.
            var bytesBackup = 0L;
            GaugeStatistics gauge = null;

            lock (_statistics as ICollection)
            {
                var key = string.Format("{0}+{1}", SourceVolume, DestinationVolume);
                foreach (var temp in _statistics)
                {
                    var value = string.Format("{0}+{1}", temp.Source, temp.Destination);
                    if (key.Equals(value))
                    {
                        gauge = temp;
                        break;
                    }
                }
            }

            if (gauge != null)
            {
                bytesBackup = gauge.BytesBackup;
            }

            return bytesBackup;
        }
        #endregion

        #region Visibility

        /// <summary>
        /// Applies the stored backup preference and the rule engine's category selection to one
        /// gauge's statistics. Does nothing when no gauge exists for the pair.
        /// </summary>
        public static void SetVisibility(string SourceVolume, string DestinationVolume, bool? ShowFileFolder)
        {
            GaugeStatistics gauge = null;

            lock (_statistics as ICollection)
            {
                var key = string.Format("{0}+{1}", SourceVolume, DestinationVolume);
                foreach (var temp in _statistics)
                {
                    var value = string.Format("{0}+{1}", temp.Source, temp.Destination);
                    if (key.Equals(value))
                    {
                        gauge = temp;
                        break;
                    }
                }
            }

            if (gauge != null)
            {
                var isActive = false;
                // Holds the negation of GetPreferenceIsCategoryBackup, so true here selects the
                // file/folder view.
                var preferenceIsCategoryBackup = !GetPreferenceIsCategoryBackup(SourceVolume, DestinationVolume);

                if (!String.IsNullOrEmpty(DestinationVolume))
                {
                    // A pair counts as active only when the source is non-empty and the current
                    // user has an enabled backup from it to the destination.
                    isActive = (!String.IsNullOrEmpty(SourceVolume)) && RulesEngineProxy.Singleton.IsBackupEnabled(Environment.UserName, SourceVolume, DestinationVolume);
                }

                if (!String.IsNullOrEmpty(DestinationVolume))
                {
                    if (preferenceIsCategoryBackup)
                    {
                        gauge.IsFileFolder = true;
                        // The file/folder view shows only the FileFolder statistic, on every side,
                        // and collapses all six categories.
                        gauge.FileFolder.VisibilitySource = gauge.FileFolder.VisibilityDestination = gauge.FileFolder.VisibilityDestinationHome = Visibility.Visible;

                        gauge.Documents.VisibilitySource = gauge.Documents.VisibilityDestination = gauge.Documents.VisibilityDestinationHome = Visibility.Collapsed;
                        gauge.Mail.VisibilitySource = gauge.Mail.VisibilityDestination = gauge.Mail.VisibilityDestinationHome = Visibility.Collapsed;
                        gauge.Movies.VisibilitySource = gauge.Movies.VisibilityDestination = gauge.Movies.VisibilityDestinationHome = Visibility.Collapsed;
                        gauge.Music.VisibilitySource = gauge.Music.VisibilityDestination = gauge.Music.VisibilityDestinationHome = Visibility.Collapsed;
                        gauge.Other.VisibilitySource = gauge.Other.VisibilityDestination = gauge.Other.VisibilityDestinationHome = Visibility.Collapsed;
                        gauge.Pictures.VisibilitySource = gauge.Pictures.VisibilityDestination = gauge.Pictures.VisibilityDestinationHome = Visibility.Collapsed;


                        // The flag is always true in this branch, so FileFolder ends up active and
                        // not excluded.
                        gauge.FileFolder.IsActive = preferenceIsCategoryBackup;
                        gauge.FileFolder.IsExcluded = !preferenceIsCategoryBackup;
                    }
                    else
                    {
                        gauge.IsFileFolder = false;
                        gauge.FileFolder.VisibilitySource = gauge.FileFolder.VisibilityDestination = gauge.FileFolder.VisibilityDestinationHome = Visibility.Collapsed;

                        // Only categories returned by the rule engine are updated. A category it
                        // leaves out keeps its previous visibility and flags.
                        var categories = RulesEngineProxy.Singleton.GetSelectedCategories(Environment.UserName, SourceVolume, DestinationVolume);

                        // Implicit on hide, explicit on show
                        foreach (var key in categories)
                        {
                            switch (key.Key)
                            {
                                case "f3bc90b5-6f14-41d3-abab-35bd837b3b6b":
                                    {
                                        gauge.Documents.VisibilitySource = Visibility.Visible;
                                        // A category always shows on the source gauge. When
                                        // selected, it shows on the destination and is active only
                                        // if the pair's backup is enabled. When not selected, it
                                        // is hidden there and marked excluded, which drops it from
                                        // the totals.
                                        gauge.Documents.VisibilityDestination = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        // this logic is used to show greyed out donut icons on home tab
                                        gauge.Documents.VisibilityDestinationHome = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        gauge.Documents.IsActive = key.Value ? isActive : false;
                                        gauge.Documents.IsExcluded = !key.Value;
                                        break;
                                    }
                                case "64922e64-4c9a-45bc-bc84-b889fc50553c":
                                    {
                                        gauge.Mail.VisibilitySource = Visibility.Visible;
                                        gauge.Mail.VisibilityDestination = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        // this logic is used to show greyedout donut icons on home tab
                                        gauge.Mail.VisibilityDestinationHome = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        gauge.Mail.IsActive = key.Value ? isActive : false;
                                        gauge.Mail.IsExcluded = !key.Value;
                                        break;
                                    }
                                case "631e23d7-b381-44d5-8201-4204fe508cf3":
                                    {
                                        gauge.Movies.VisibilitySource = Visibility.Visible;
                                        gauge.Movies.VisibilityDestination = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        // this logic is used to show greyedout donut icons on home tab
                                        gauge.Movies.VisibilityDestinationHome = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        gauge.Movies.IsActive = key.Value ? isActive : false;
                                        gauge.Movies.IsExcluded = !key.Value;
                                        break;
                                    }
                                case "891fd160-92b3-4c13-bcdb-6688053906ff":
                                    {
                                        gauge.Music.VisibilitySource = Visibility.Visible;
                                        gauge.Music.VisibilityDestination = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        // this logic is used to show greyedout donut icons on home tab
                                        gauge.Music.VisibilityDestinationHome = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        gauge.Music.IsActive = key.Value ? isActive : false;
                                        gauge.Music.IsExcluded = !key.Value;
                                        break;
                                    }
                                case "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6":
                                    {
                                        gauge.Other.VisibilitySource = Visibility.Visible;
                                        gauge.Other.VisibilityDestination = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        // this logic is used to show greyedout donut icons on home tab
                                        gauge.Other.VisibilityDestinationHome = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        gauge.Other.IsActive = key.Value ? isActive : false;
                                        gauge.Other.IsExcluded = !key.Value;
                                        break;
                                    }
                                case "5de283e7-7e31-4c19-800a-0edf9cee3664":
                                    {
                                        gauge.Pictures.VisibilitySource = Visibility.Visible;
                                        gauge.Pictures.VisibilityDestination = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        // this logic is used to show greyedout donut icons on home tab
                                        gauge.Pictures.VisibilityDestinationHome = key.Value ? Visibility.Visible : Visibility.Collapsed;

                                        gauge.Pictures.IsActive = key.Value ? isActive : false;
                                        gauge.Pictures.IsExcluded = !key.Value;
                                        break;
                                    }
                            }
                        }
                    }
                }
                else
                {
                    // With no destination this is a source-only gauge. Every category is shown and
                    // none is excluded, so the sums cover the whole volume. Destination visibility
                    // and IsFileFolder keep their previous values.
                    gauge.FileFolder.VisibilitySource = Visibility.Visible;
                    gauge.Documents.VisibilitySource = Visibility.Visible;
                    gauge.Documents.IsExcluded = false;

                    gauge.Mail.VisibilitySource = Visibility.Visible;
                    gauge.Mail.IsExcluded = false;
                    gauge.Movies.VisibilitySource = Visibility.Visible;
                    gauge.Movies.IsExcluded = false;
                    gauge.Music.VisibilitySource = Visibility.Visible;
                    gauge.Music.IsExcluded = false;
                    gauge.Other.VisibilitySource = Visibility.Visible;
                    gauge.Other.IsExcluded = false;
                    gauge.Pictures.VisibilitySource = Visibility.Visible;
                    gauge.Pictures.IsExcluded = false;
                }

                // IsFileFolder and the exclusion flags may have changed, so the total bindings are
                // refreshed.
                gauge.Notify();
            }
        }

        #endregion
                
        /// <summary>
        /// Used to update a gauge statistics stat that is currently deferred from being tallied
        /// due to insufficient free space on the backup device.
        /// </summary>
        /// <param name="DestinationVolume"></param>
        /// <param name="used"></param>
        public static void SetDestinationUsedCapacity(string DestinationVolume, long used)
        {
            lock (_statistics as ICollection)
            {
                // Matches every gauge on this destination, whatever its source.
                var key = string.Format("{0}+{1}", string.Empty, DestinationVolume);
                foreach (var temp in _statistics)
                {
                    var value = string.Format("{0}+{1}", string.Empty, temp.Destination);
                    if (key.Equals(value))
                    {
                        // Additional is the used space not accounted for by backups, clamped at
                        // zero. For example, 200 GB used with 150 GB backed up gives 50 GB, and
                        // 100 GB used against 150 GB backed up gives 0. BytesBackup follows each
                        // gauge's current mode.
                        temp.Additional.BytesTally = (ulong)Math.Max(used - temp.BytesBackup, 0L);
                    }
                }
            }
        }

        /// <summary>
        /// Used to update a gauge statistics stat that is currently deferred from being tallied
        /// on the source device.
        /// </summary>
        /// <param name="SourceVolume"></param>
        /// <param name="used"></param>
        public static void SetSourceUsedCapacity(string SourceVolume, long used)
        {
            lock (_statistics as ICollection)
            {
                // Matches every gauge on this source, whatever its destination.
                var key = string.Format("{0}+{1}", SourceVolume, string.Empty);
                foreach (var temp in _statistics)
                {
                    var value = string.Format("{0}+{1}", temp.Source, string.Empty);
                    if (key.Equals(value))
                    {
                        var sum = 0UL;
                        if (temp.IsFileFolder)
                        {
                            sum = temp.FileFolder.BytesTally;
                        }
                        else
                        {
                            // Unlike the BytesTally property, this sum includes excluded
                            // categories.
                            sum = temp.Documents.BytesTally + temp.Mail.BytesTally +
                                 temp.Movies.BytesTally + temp.Music.BytesTally +
                                 temp.Other.BytesTally + temp.Pictures.BytesTally;
                        }

                        // Excluded is the used space that the counted statistics do not cover,
                        // clamped at zero. For example, 500 GB used with 320 GB tallied gives 180
                        // GB.
                        temp.Excluded.BytesTally = (ulong)Math.Max(used - (long)sum, 0L);
                    }
                }
            }
        }

        #region SetBindings

        /// <summary>
        /// Create an instance of the Gauge model for the designated source and destination volumes that have been selected.
        /// When TextBlock, Image and Hyperlebabels are updated it triggers a notification on the gauge model. When the state
        /// of the gauge model changes all of the bindings between the textblock, image, hyperlink and gauge model are updated.
        /// This approach has been take instead of an explict call to Update the bindings on the labels.
        /// </summary>
        /// <param name="SourceVolume"></param>
        /// <param name="DestinationVolume"></param>
        /// <param name="Stack"></param>
        /// <param name="IsDestination"></param>
        /// <param name="IsHomeTab"></param>
        /// <returns></returns>

        public static GaugeStatistics SetBindings(string SourceVolume, string DestinationVolume, DiskGaugeStack Stack, bool IsDestination, bool IsHomeTab, bool? ShowFileFolder)
        {
            ShowFileFolder = !GetPreferenceIsCategoryBackup(SourceVolume, DestinationVolume);
            // The shared list is created on first use.
            if (_statistics == null)
            {
                Initialize();
            }

            GaugeStatistics gauge = null;
            
            lock (_statistics as ICollection)
            {
                // Set destination Volume gauge
                var key = string.Format("{0}+{1}", SourceVolume, DestinationVolume);
                foreach (var temp in _statistics)
                {
                    var value = string.Format("{0}+{1}", temp.Source, temp.Destination);
                    if (key.Equals(value))
                    {
                        gauge = temp;
                        break;
                    }
                }

                // Create a new gauge for the destination if one does not exist
                if (gauge == null)
                {
                    // The constructor runs while the list lock is held, and it starts a quick
                    // tally for a non-empty source.
                    gauge = new GaugeStatistics(SourceVolume, DestinationVolume);
                    // The list stays sorted by CompareTo. A negative result is the bitwise
                    // complement of the insertion point, so -3 inserts at index 2.
                    var index = _statistics.BinarySearch(gauge);

                    if (index < 0)
                    {
                        _statistics.Insert(~index, gauge);
                    }

                    // Source-only gauges have no backup pair, so statistics are subscribed only
                    // when a destination is given.
                    if (!String.IsNullOrEmpty(DestinationVolume))
                    {
                        BackupStatistics.Subscribe(Environment.UserName, SourceVolume, DestinationVolume);
                    }
                }
            }

            // SetVisibility looks the gauge up by key, so it must run after the gauge is in the
            // list.
            SetVisibility(SourceVolume, DestinationVolume, ShowFileFolder);
            // Re-raise the tally events. The view may have been closed and reopened, in which case the
            // rebuilt gauge needs the current tally values again.
            QuickTally.RaiseTallyEvents(Environment.UserName, SourceVolume);

            foreach (var category in Stack.Gauge.Categories)
            {
                switch (category.CategoryID)
                {
                    // These two IDs bind the rows outside the categories: Additional on a
                    // destination gauge and Excluded on a source gauge.
                    case "0CDC103E-20E6-4708-A44C-240DF68A0C71":
                        gauge.Bind(category, IsDestination);
                        break;
                    case "3231EBCA-AF6D-49DB-A66E-8A065EB7AAD2":
                        gauge.Bind(category, IsDestination);
                        break;
                    case "f3bc90b5-6f14-41d3-abab-35bd837b3b6b":
                        gauge.Bind(category, CategoryFlags.Documents, IsDestination, IsHomeTab);
                        break;
                    case "64922e64-4c9a-45bc-bc84-b889fc50553c":
                        gauge.Bind(category, CategoryFlags.Mail, IsDestination, IsHomeTab);
                        break;
                    case "631e23d7-b381-44d5-8201-4204fe508cf3":
                        gauge.Bind(category, CategoryFlags.Movies, IsDestination, IsHomeTab);
                        break;

                    case "891fd160-92b3-4c13-bcdb-6688053906ff":
                        gauge.Bind(category, CategoryFlags.Music, IsDestination, IsHomeTab);
                        break;
                    case "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6":
                        gauge.Bind(category, CategoryFlags.Other, IsDestination, IsHomeTab);
                        break;
                    case "5de283e7-7e31-4c19-800a-0edf9cee3664":
                        gauge.Bind(category, CategoryFlags.Pictures, IsDestination, IsHomeTab);
                        break;
                    // This ID binds the FileFolder statistic. An element with any other ID keeps
                    // its existing bindings.
                    case "10368936-d088-40ae-95e0-34118c846e87":
                        gauge.Bind(category, CategoryFlags.All, IsDestination, IsHomeTab);
                        break;       
                }
            }

            return gauge;
        }

        /// <summary>
        /// Souce and destination labels that record the file errors and file error sizes. Uses the past
        /// parameter to set the label values.
        /// </summary>
        /// <param name="SourceVolume"></param>
        /// <param name="DestinationVolume"></param>
        /// <param name="Stack"></param>
        /// <param name="IsDestination"></param>
        /// <param name="IsHomeTab"></param>
        /// <param name="files"></param>
        /// <param name="bytes"></param>
        /// <param name="filesError"></param>
        /// <param name="bytesError"></param>
        /// <returns></returns>
        public static GaugeStatistics SetBindings(string SourceVolume, string DestinationVolume, DiskGaugeStack Stack, bool IsDestination, bool IsHomeTab, FrameworkElement files, FrameworkElement bytes, FrameworkElement filesError, FrameworkElement bytesError, bool? ShowFileFolder)
        {
            var gauge = SetBindings(SourceVolume, DestinationVolume, Stack, IsDestination, IsHomeTab, ShowFileFolder);
            if (gauge != null)
            {
                gauge.Bind(files, bytes, filesError, bytesError, IsDestination);
            }
            return gauge;
        }

        /// <summary>
        /// Reads the value for a given destination volume for which the attached device category preference is set determining
        /// whether the option is set to File/Folder or Category in the form of a boolean.
        /// </summary>
        /// <param name="SourceVolume"></param>
        /// <param name="DestinationVolume"></param>
        public static bool GetPreferenceIsCategoryBackup(string SourceVolume, string DestinationVolume)
        {
            // The order matters. An enabled backup for the exact pair forces category view.
            // Otherwise, any enabled rule on the destination forces file/folder view. Only then
            // does the stored preference apply.
            var preferenceIsCategoryBackup = true;
            var active = false;
            var rule = false;

            // With no destination neither rule check runs, so the result comes from the stored
            // preference.
            if (!String.IsNullOrEmpty(DestinationVolume))
            {
                // First we check whether the path we have is a slave of any sort whatsoever
                active = !String.IsNullOrEmpty(SourceVolume) && RulesEngineProxy.Singleton.IsBackupEnabled(Environment.UserName, SourceVolume, DestinationVolume);
                rule = RulesEngineProxy.Singleton.IsBackupEnabled(Environment.UserName, null, DestinationVolume);
            }

            if (active)
            {
                // The device is a member of a master slave relationship therefore
                // the preference is set to Category based bakcup
                preferenceIsCategoryBackup = true;
            }
            else
            {
                // If this is not part of the master/slave relationship, then it can be a non active backup target with rules.
                // Check if it has any rules. If it does have rules, it must be a local folder connection on which case we return
                // file/folder view.
                if (rule)
                {
                    preferenceIsCategoryBackup = false;
                }
                else
                {
                    // There are no rules see whether or not client has a preference set or preference is defaulted
                    // to file/folder
                    preferenceIsCategoryBackup = !Properties.Settings.Default.FileFolderMode;

                    var registry = @"HKEY_CURRENT_USER\Software\ObsaVio\DALMEVIA SmartWare\BackupPreference\";
                    // Registry.GetValue returns null when the key itself is missing, and returns
                    // the supplied default when only the value is missing.
                    var value = Registry.GetValue(registry, DestinationVolume, preferenceIsCategoryBackup);
                    if (value != null)
                    {
                        // A DWORD value converts to true for any nonzero number.
                        preferenceIsCategoryBackup = Convert.ToBoolean(value);
                    }
                }
            }

            return preferenceIsCategoryBackup;
        }

        /// <summary>
        /// Sets the value for a given destination volume for which the attached device category preference is set determining
        /// whether the option is set to File/Folder or Category in the form of a boolean.
        /// </summary>
        /// <param name="DestinationVolume"></param>
        /// <param name="preferenceIsCategoryBackup"></param>
        public static void SetPreferenceIsCategoryBackup(string DestinationVolume, bool preferenceIsCategoryBackup)
        {
            // Remember the preference for a destination volume.
            var registry = @"HKEY_CURRENT_USER\Software\ObsaVio\DALMEVIA SmartWare\BackupPreference\";
            // The per-destination value is written as a DWORD under the current user's hive.
            Registry.SetValue(registry, DestinationVolume, preferenceIsCategoryBackup, RegistryValueKind.DWord);
            // Remember the preference for file/folder
            Properties.Settings.Default.FileFolderMode = !preferenceIsCategoryBackup;
            Properties.Settings.Default.Save();
        }

        #endregion

        private static List<GaugeStatistics> _statistics = null;
        private static QuickTally QuickTally = null;
        private static BackupStatistics BackupStatistics = null;
        /// <summary>
        /// Net count of tally start and stop notifications for the current user.
        /// </summary>
        private static int _activeVolumeTallies = 0;
    }
}
