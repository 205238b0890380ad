// Stand-in for the outside engine Tanagra: RestoreCommand, which restores chosen file instances from a plan's store.
using System;
using System.Collections;
using System.Threading;
using Tanagra.DataClad.DataAccess;
using Tanagra.DataClad.Providers;
using Tanagra.Utility;

namespace Tanagra.BMU.BusinessLogic
{
    /// <summary>
    /// Instance.Name is the source path of the file; Path is where it is restored to.
    /// </summary>
    [Serializable]
    public class RestoreItem
    {
        private readonly IBackupProvider provider;
        private readonly FileInstance instance;

        public RestoreItem(IBackupProvider provider, string path, FileInstance instance)
        {
            this.provider = provider;
            this.instance = instance;
            Path = path;
        }

        public IBackupProvider Provider
        {
            get { return provider; }
        }

        public FileInstance Instance
        {
            get { return instance; }
        }

        public string Path { get; set; }
    }

    /// <summary>
    /// A message about one item; Failed carries the item that was not restored.
    /// </summary>
    [Serializable]
    public class RestoreProgressEventArgs : ProgressEventArgs
    {
        private readonly RestoreItem item;

        public RestoreProgressEventArgs(RestoreCommand.MessageTypes type, string message, RestoreItem item)
            : base((int)type, message)
        {
            this.item = item;
        }

        public RestoreItem Item
        {
            get { return item; }
        }
    }

    /// <summary>
    /// Run restores each item's instance to the item's Path (over a file there) through the provider, on a
    /// thread: Progress before each item, Failed for an item not restored, then Done and Complete; after
    /// Cancel, Cancelled instead.
    /// </summary>
    public class RestoreCommand
    {
        public enum MessageTypes
        {
            Progress,
            Done,
            Cancelled,
            Failed,
            FileProgress,
            Complete,
            Error
        }

        private readonly ArrayList items;
        private readonly IBackupProvider provider;
        private volatile bool cancel;

        public event ProgressEventHandler Notify;

        public RestoreCommand(ICollection items, IBackupProvider provider)
        {
            this.items = new ArrayList(items);
            this.provider = provider;
        }

        public bool Done { get; private set; }
        public bool Cancelled { get; private set; }

        public void Run()
        {
            Thread thread = new Thread(Restore);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Cancel()
        {
            cancel = true;
        }

        private void Restore()
        {
            foreach (RestoreItem item in items)
            {
                if (cancel)
                {
                    Cancelled = true;
                    Raise(new ProgressEventArgs((int)MessageTypes.Cancelled, "Restore cancelled"));
                    return;
                }
                Raise(new RestoreProgressEventArgs(MessageTypes.Progress, "Restoring " + item.Path, item));
                FileInstance target = new FileInstance(item.Path);
                target.InstanceID = item.Instance.InstanceID;
                string failure = null;
                try
                {
                    if (provider.Restore(item.Instance.Name, target, System.IO.Path.GetDirectoryName(item.Path), new ArrayList()) != ResultCode.Success)
                    {
                        failure = "Not in the backup: " + item.Instance.Name;
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                if (failure != null)
                {
                    Raise(new RestoreProgressEventArgs(MessageTypes.Failed, failure, item));
                }
            }
            Done = true;
            Raise(new ProgressEventArgs((int)MessageTypes.Done, "Restore done"));
            Raise(new ProgressEventArgs((int)MessageTypes.Complete, "Restore complete"));
        }

        private void Raise(ProgressEventArgs args)
        {
            ProgressEventHandler handler = Notify;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
