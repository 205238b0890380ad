// Stand-in for the outside engine Tanagra: the provider side (a plan's destination) and its codes and events.
using System;

namespace Tanagra.DataClad.Providers
{
    public enum ResultCode
    {
        Success,
        NothingToDo
    }

    public enum RuleTask
    {
        New,
        Add,
        Backup,
        Reactivate,
        Exclude
    }

    public interface IProvider
    {
    }

    public interface IBackupProvider : IProvider
    {
        bool IsRemovingDestination();
        bool IsCopyingManifest();
    }

    /// <summary>
    /// The provider of type Tanagra.HardDisk: a plan's folder on a disk. The stand-in copies nothing, so it
    /// is never removing a destination nor copying a manifest.
    /// </summary>
    public class HardDiskProvider : MarshalByRefObject, IBackupProvider
    {
        public bool IsRemovingDestination()
        {
            return false;
        }

        public bool IsCopyingManifest()
        {
            return false;
        }
    }

    [Serializable]
    public class NotifyUserEventArgs : EventArgs
    {
        public enum NotifyUserFlag
        {
            Info,
            Warning,
            Error,
            QueryNetwork
        }

        private readonly NotifyUserFlag flag;

        public NotifyUserEventArgs(NotifyUserFlag flag)
        {
            this.flag = flag;
        }

        public NotifyUserFlag Flag
        {
            get { return flag; }
        }
    }
}
