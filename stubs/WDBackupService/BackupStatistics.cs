// Stand-in for the WDBackupService COM library's BackupStatistics: reports what the backup service selected and backed up
// for each subscribed user, source and destination, and whether a backup is running.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace WDBackupService
{
    public delegate void BackupStatisticsOnActiveEventHandler(bool isActive);
    public delegate void BackupStatisticsOnStatisticsEventHandler(string bstrUser, string bstrSource, string bstrDestination, uint InitialCategories,
        long FileFolderBytes_S, long FileFolderFiles_S, long FileFolderBytes_D, long FileFolderFiles_D,
        long DocumentBytes_S, long DocumentFiles_S, long DocumentBytes_D, long DocumentFiles_D,
        long MailBytes_S, long MailFiles_S, long MailBytes_D, long MailFiles_D,
        long MovieBytes_S, long MovieFiles_S, long MovieBytes_D, long MovieFiles_D,
        long MusicBytes_S, long MusicFiles_S, long MusicBytes_D, long MusicFiles_D,
        long OtherBytes_S, long OtherFiles_S, long OtherBytes_D, long OtherFiles_D,
        long PictureBytes_S, long PictureFiles_S, long PictureBytes_D, long PictureFiles_D,
        long ErrorBytes_D, long ErrorFiles_D);

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BackupStatistics
    {
        // Events reach the thread that made the object, as a COM apartment would deliver them.
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public event BackupStatisticsOnActiveEventHandler OnActive;
        public event BackupStatisticsOnStatisticsEventHandler OnStatistics;

        /// <summary>Asks for the statistics of a pair (an empty source names the file/folder plan); the service starts with the first one.</summary>
        public void Subscribe(string user, string sourceVolume, string destinationVolume)
        {
            BackupService.Subscribe(this, user, sourceVolume ?? string.Empty, destinationVolume);
        }

        internal void RaiseActive(bool isActive)
        {
            Post(() => { if (OnActive != null) OnActive(isActive); });
        }

        internal void RaiseStatistics(string user, string source, string destination, uint initial, long[] s)
        {
            Post(() =>
            {
                if (OnStatistics != null)
                    OnStatistics(user, source, destination, initial, s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13],
                        s[14], s[15], s[16], s[17], s[18], s[19], s[20], s[21], s[22], s[23], s[24], s[25], s[26], s[27], s[28], s[29]);
            });
        }

        private void Post(Action action)
        {
            if (_context != null)
                _context.Post(x => action(), null);
            else
                action();
        }
    }
}
