// Stand-in for the outside engine Tanagra: the engine controller, its plans (message sinks), their status and events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tanagra.DataClad.Providers;
using Tanagra.DataClad.Utility;
using Tanagra.Utility;

namespace Tanagra.DataClad.Utility
{
    /// <summary>
    /// The low 7 bits hold the state; PendingMask the pending work. A plan waiting with nothing left
    /// to copy is Ready (and OK); one whose destination is gone FAILED.
    /// </summary>
    [Flags]
    public enum StatusCode
    {
        Disabled = 0x00,
        Active = 0x01,
        Waiting = 0x02,
        Processing = 0x04,
        UserSuspended = 0x08,
        ActiveMask = 0x0F,
        RECONCILE_MANIFEST = 0x10,
        DEGRADED = 0x20,
        FAILED = 0x40,
        QueuingDisabledMask = 0x70,
        PendingMask = 0x780,
        Ready = Waiting,
        OK = Waiting
    }
}

namespace Tanagra.DataClad
{
    [Serializable]
    public struct QueueStats
    {
        public long count;
    }

    [Serializable]
    public class MessageSinksChangedEventArgs : EventArgs
    {
        private readonly Guid messageSinkId;

        public MessageSinksChangedEventArgs(Guid messageSinkId)
        {
            this.messageSinkId = messageSinkId;
        }

        public Guid MessageSinkId
        {
            get { return messageSinkId; }
        }
    }

    [Serializable]
    public class ProcessingEventArgs : EventArgs
    {
        public ResultCode Result { get; set; }
        public string File { get; set; }
    }

    [Serializable]
    public class EngineControllerStatusChangedEventArgs : EventArgs
    {
        private readonly StatusCode status;

        public EngineControllerStatusChangedEventArgs(StatusCode status)
        {
            this.status = status;
        }

        public StatusCode Status
        {
            get { return status; }
        }
    }

    public delegate void MessageSinksChangedHandler(object sender, MessageSinksChangedEventArgs args);
    public delegate void ProcessingEventHandler(object sender, ProcessingEventArgs args);
    public delegate void MessageSinkControllerNotifyUserHandler(object sender, NotifyUserEventArgs args);
    public delegate void EngineControllerStatusChangedHandler(object sender, EngineControllerStatusChangedEventArgs args);

    public interface IEngineController
    {
        event MessageSinksChangedHandler OnMessageSinkAdded;
        StatusCode GetStatus();
        IMessageSinkController[] EnumMessageSinkControllers();
        IMessageSinkController GetMessageSinkControllerById(Guid id);
        void ConfigMessageSink(Guid id);
        void DeleteMessageSink(Guid id);
        void VerifyMessageSink(Guid id, bool force);
        void CancelProviderVerify(Guid id);
        void Pause();
    }

    public interface IMessageSinkController
    {
        event ProcessingEventHandler OnProcessingBegin;
        event ProcessingEventHandler OnProcessingFinish;
        event NotifyDestinationStatusEventHandler OnNotifyDestinationStatus;
        event MessageSinkControllerNotifyUserHandler OnNotifyUser;
        event EngineControllerStatusChangedHandler OnStatusChanged;
        IProvider GetProvider();
        string GetName();
        Guid GetMessageSinkId();
        StatusCode GetStatus();
        void Pause(int milliseconds, bool byUser);
        void Resume();
        void BackupNow();
        bool IsPaused();
        void DoScheduledBackup();
        void SetScheduled(bool scheduled);
        void SetPauseIndex(int index);
        int GetPauseIndex();
        void SetPauseUntilTime(string time);
        string GetPauseUntilTime();
        bool NeedsPauseTimer();
        void ResetNeedsPauseTimer();
        void DeletePauseInfoFromConfigFile();
        long GetBackedUpCount();
        long GetTotalTipNotDeletedCount();
        long GetTotalTipNotDeletedSpace();
        bool IsCopyingManifest();
        bool IsRebuildingManifest();
        void SetIdle(bool idle);
        void SetWasWaiting(bool wasWaiting);
        bool WasWaiting();
        QueueStats GetPendingQueueStats();
        bool NeedsVerification();
    }

    public abstract class EngineControllerFactory
    {
        public abstract IEngineController GetEngineController(string url);
    }

    /// <summary>
    /// Gives the engine at a URL: the one started in this process (BMUService) itself, else a remoting
    /// proxy whose first call fails when nothing serves the URL.
    /// </summary>
    public class ProxyEngineControllerFactory : EngineControllerFactory
    {
        private static readonly ProxyEngineControllerFactory instance = new ProxyEngineControllerFactory();
        private static readonly Hashtable local = Hashtable.Synchronized(new Hashtable());

        public static ProxyEngineControllerFactory Instance
        {
            get { return instance; }
        }

        internal static void Publish(string url, IEngineController controller)
        {
            local[url] = controller;
        }

        internal static void Withdraw(string url)
        {
            local.Remove(url);
        }

        public override IEngineController GetEngineController(string url)
        {
            return (IEngineController)local[url] ?? (IEngineController)Activator.GetObject(typeof(IEngineController), url);
        }
    }

    /// <summary>
    /// Holds a plan for each instance settings file; each plan backs up what its rules select.
    /// </summary>
    internal class EngineController : MarshalByRefObject, IEngineController
    {
        private readonly Dictionary<Guid, MessageSinkController> sinks = new Dictionary<Guid, MessageSinkController>();
        private StatusCode status = StatusCode.Disabled;

        public event MessageSinksChangedHandler OnMessageSinkAdded;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        internal void Start()
        {
            string blacklist = ConfigManager.Instance.PathToConfig(@"config\blacklist.txt");
            if (File.Exists(blacklist))
            {
                Blacklist.Instance.Set(Blacklist.LoadFromFile(blacklist));
            }
            string instanceDir = ConfigManager.Instance.InstanceDir;
            if (Directory.Exists(instanceDir))
            {
                foreach (string dir in Directory.GetDirectories(instanceDir))
                {
                    Guid id;
                    if (Guid.TryParse(Path.GetFileName(dir), out id) && File.Exists(Path.Combine(dir, Path.GetFileName(dir) + ".xml")))
                    {
                        lock (sinks)
                        {
                            sinks[id] = new MessageSinkController(id);
                        }
                    }
                }
            }
            status = StatusCode.Active;
        }

        internal void Stop()
        {
            Pause();
            status = StatusCode.Disabled;
        }

        public StatusCode GetStatus()
        {
            return status;
        }

        public IMessageSinkController[] EnumMessageSinkControllers()
        {
            lock (sinks)
            {
                return new List<IMessageSinkController>(sinks.Values).ToArray();
            }
        }

        public IMessageSinkController GetMessageSinkControllerById(Guid id)
        {
            lock (sinks)
            {
                MessageSinkController sink;
                return sinks.TryGetValue(id, out sink) ? sink : null;
            }
        }

        /// <summary>
        /// Reloads the plan from its instance settings and the rules file; a new id becomes a new plan
        /// and raises OnMessageSinkAdded on a thread of the engine's.
        /// </summary>
        public void ConfigMessageSink(Guid id)
        {
            bool added = false;
            lock (sinks)
            {
                MessageSinkController sink;
                if (sinks.TryGetValue(id, out sink))
                {
                    sink.Load();
                }
                else
                {
                    sinks[id] = new MessageSinkController(id);
                    added = true;
                }
            }
            MessageSinksChangedHandler handler = OnMessageSinkAdded;
            if (added && handler != null)
            {
                // As an engine's events come: from its own thread, not the caller's.
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        handler(this, new MessageSinksChangedEventArgs(id));
                    }
                    catch (Exception e)
                    {
                        DBG.ERROR("### OnMessageSinkAdded of " + id + " failed - " + e.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Forgets the plan and removes its instance folder.
        /// </summary>
        public void DeleteMessageSink(Guid id)
        {
            lock (sinks)
            {
                sinks.Remove(id);
            }
            string dir = Path.Combine(ConfigManager.Instance.InstanceDir, id.ToString());
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Writes the plan's folder and rules file to its destination again, as loading it does.
        /// </summary>
        public void VerifyMessageSink(Guid id, bool force)
        {
            MessageSinkController sink = (MessageSinkController)GetMessageSinkControllerById(id);
            if (sink != null)
            {
                sink.Verifying = true;
                sink.Load();
            }
        }

        public void CancelProviderVerify(Guid id)
        {
            MessageSinkController sink = (MessageSinkController)GetMessageSinkControllerById(id);
            if (sink != null)
            {
                sink.Verifying = false;
            }
        }

        public void Pause()
        {
            foreach (IMessageSinkController sink in EnumMessageSinkControllers())
            {
                sink.Pause(-1, true);
            }
        }
    }
}
