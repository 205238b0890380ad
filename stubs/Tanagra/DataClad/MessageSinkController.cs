// Stand-in for the outside engine Tanagra: one plan (message sink) with its settings, rules, pause state and destination folder,
// and its backup pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Tanagra.BMU.Configuration;
using Tanagra.DataClad.Providers;
using Tanagra.DataClad.Utility;
using Tanagra.Utility;

namespace Tanagra.DataClad
{
    internal class MessageSinkController : MarshalByRefObject, IMessageSinkController
    {
        private readonly Guid id;
        private HardDiskProvider provider;
        private FSFileStore2 store;
        private string name;
        private string dest;
        private ProcessingRules rules;
        private DateTime pausedUntil = DateTime.MinValue;
        private bool scheduled;
        private int pauseIndex;
        private string pauseUntilTime;
        private bool needsPauseTimer;
        private bool idle;
        private bool wasWaiting;
        private volatile bool running;
        private bool destinationDown;
        private long pending;
        private long tipCount;
        private long tipSpace;

        public event ProcessingEventHandler OnProcessingBegin;
        public event ProcessingEventHandler OnProcessingFinish;
        public event MessageSinkControllerNotifyUserHandler OnNotifyUser;
        public event EngineControllerStatusChangedHandler OnStatusChanged;
        public event NotifyDestinationStatusEventHandler OnNotifyDestinationStatus;

        internal MessageSinkController(Guid id)
        {
            this.id = id;
            Load();
        }

        internal bool Verifying { get; set; }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Reads the plan's instance settings and its rules (those of BackupRules.xml with this provider id),
        /// and writes the rules as DataClad.ProcessingRules.mda into its destination folder
        /// &lt;dest&gt;\&lt;GartelixFolder&gt;\&lt;name&gt;.
        /// </summary>
        internal void Load()
        {
            string sid = id.ToString();
            InstanceManager settings = InstanceManager.Instance;
            name = settings.GetSettingStr(sid, "ProviderSettings", "usermachine", settings.GetSettingStr(sid, "Instance", "User Name", sid));
            pauseIndex = settings.GetSettingInt(sid, "Instance", "PauseIndex", 0);
            pauseUntilTime = settings.GetSettingStr(sid, "Instance", "PauseUntilTime", string.Empty);
            scheduled = Convert.ToBoolean(settings.GetSettingStr(sid, "Instance", "ScheduledBackup", bool.FalseString));
            needsPauseTimer = pauseIndex > 0;

            rules = new ProcessingRules();
            if (File.Exists(ProcessingRulesManager.PathToRules))
            {
                rules.ReadXml(ProcessingRulesManager.PathToRules);
            }
            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule.Select())
            {
                if (string.Compare(row.ProviderID, sid, true) != 0)
                {
                    row.Delete();
                }
            }
            rules.AcceptChanges();

            dest = settings.GetSettingStr(sid, "ProviderSettings", "dest", null);
            store = dest == null ? null : new FSFileStore2(dest, name, sid);
            provider = new HardDiskProvider(dest, store, settings.GetSettingStr(sid, "Instance", "ProviderTypeID", null));
            if (dest != null && Directory.Exists(dest))
            {
                Directory.CreateDirectory(store.Folder);
                rules.WriteXml(Path.Combine(store.Folder, "DataClad.ProcessingRules.mda"));
            }
        }

        public IProvider GetProvider()
        {
            return provider;
        }

        public string GetName()
        {
            return name;
        }

        public Guid GetMessageSinkId()
        {
            return id;
        }

        /// <summary>
        /// FAILED while the destination is gone, else UserSuspended while paused (and Ready too once
        /// no pass runs), else Processing during a pass, else Waiting (Ready).
        /// </summary>
        public StatusCode GetStatus()
        {
            if (destinationDown)
            {
                return StatusCode.FAILED;
            }
            if (IsPaused())
            {
                return running ? StatusCode.UserSuspended : StatusCode.UserSuspended | StatusCode.Ready;
            }
            return running ? StatusCode.Processing : StatusCode.Waiting;
        }

        /// <summary>
        /// Pauses for the given time, or until resumed when it is negative.
        /// </summary>
        public void Pause(int milliseconds, bool byUser)
        {
            pausedUntil = milliseconds < 0 ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(milliseconds);
            StatusChanged();
        }

        public bool IsPaused()
        {
            return DateTime.Now < pausedUntil;
        }

        /// <summary>
        /// Ends the pause and starts a pass.
        /// </summary>
        public void Resume()
        {
            pausedUntil = DateTime.MinValue;
            StatusChanged();
            BackupNow();
        }

        /// <summary>
        /// Starts a backup pass on a thread, unless the plan is paused, a pass runs or the destination is
        /// gone. The destination's going (DOWN) and coming back (UP) are told here.
        /// </summary>
        public void BackupNow()
        {
            bool up = dest != null && Directory.Exists(dest);
            if (up == destinationDown)
            {
                destinationDown = !up;
                NotifyDestinationStatusEventHandler handler = OnNotifyDestinationStatus;
                if (handler != null)
                {
                    handler(this, new NotifyDestinationStatusEventArgs(up ? NotifyDestinationStatusEventArgs.State.UP : NotifyDestinationStatusEventArgs.State.DOWN));
                }
            }
            lock (this)
            {
                if (!up || running || IsPaused())
                {
                    return;
                }
                running = true;
            }
            StatusChanged();
            Thread pass = new Thread(Backup);
            pass.IsBackground = true;
            pass.Start();
        }

        /// <summary>
        /// Copies each file the rules select that changed since its newest copy, keeps the versions that
        /// [ProviderSettings] revisions allows (when revisions_enabled), counts the files and bytes in the
        /// backup, and saves the files that failed as the plan's errors and the pass's end as
        /// [Instance] LastUpdateTime. Before each file it backs off while the user works (BackedOff); a
        /// pause stops the pass before its next file; a full disk ends it with Backup_OutOfSpace.
        /// </summary>
        private void Backup()
        {
            string sid = id.ToString();
            InstanceManager settings = InstanceManager.Instance;
            int keep = 1;
            if (Convert.ToBoolean(settings.GetSettingStr(sid, "ProviderSettings", "revisions_enabled", bool.FalseString)))
            {
                keep = Math.Max(1, settings.GetSettingInt(sid, "ProviderSettings", "revisions", 1));
            }
            List<string> failed = new List<string>();
            List<string> files = BackupSelection.Select(rules, Path.Combine(dest, RuleConfigInfo.GartelixFolder ?? string.Empty));
            Interlocked.Exchange(ref pending, files.Count);
            Interlocked.Exchange(ref tipCount, 0);
            Interlocked.Exchange(ref tipSpace, 0);
            foreach (string file in files)
            {
                CyviZo.Utils.BackedOff.Instance.BackOffNeeded();
                if (IsPaused())
                {
                    break;
                }
                Processing(OnProcessingBegin, ResultCode.Success, file);
                try
                {
                    FileInfo source = new FileInfo(file);
                    bool copied = store.Store(source, keep);
                    Interlocked.Increment(ref tipCount);
                    Interlocked.Add(ref tipSpace, source.Length);
                    Processing(OnProcessingFinish, copied ? ResultCode.Success : ResultCode.NothingToDo, file);
                }
                catch (Exception e)
                {
                    DBG.ERROR("### Backup of " + file + " failed - " + e.Message);
                    failed.Add(file);
                    if (e is IOException && ((e.HResult & 0xFFFF) == 0x70 || (e.HResult & 0xFFFF) == 0x27))
                    {
                        NotifyUser(NotifyUserEventArgs.NotifyUserFlag.Backup_OutOfSpace);
                        break;
                    }
                }
                Interlocked.Decrement(ref pending);
            }
            try
            {
                new SQLiteFileError(Path.Combine(ConfigManager.Instance.InstanceDir, sid, sid + "-errors.db3")).Save(failed);
            }
            catch (IOException e)
            {
                DBG.ERROR("### Errors of " + name + " not saved - " + e.Message);
            }
            settings.SaveSettingStr(sid, "Instance", "LastUpdateTime", DateTime.Now.ToString("G", CultureInfo.InvariantCulture));
            Interlocked.Exchange(ref pending, 0);
            running = false;
            StatusChanged();
        }

        public void DoScheduledBackup()
        {
            pausedUntil = DateTime.MinValue;
            StatusChanged();
        }

        public void SetScheduled(bool scheduled)
        {
            this.scheduled = scheduled;
        }

        public void SetPauseIndex(int index)
        {
            pauseIndex = index;
            needsPauseTimer = index > 0;
        }

        public int GetPauseIndex()
        {
            return pauseIndex;
        }

        public void SetPauseUntilTime(string time)
        {
            pauseUntilTime = time;
        }

        public string GetPauseUntilTime()
        {
            return pauseUntilTime;
        }

        public bool NeedsPauseTimer()
        {
            return needsPauseTimer;
        }

        public void ResetNeedsPauseTimer()
        {
            needsPauseTimer = false;
        }

        /// <summary>
        /// Removes PauseIndex, PauseUntilTime and ScheduledBackup from the plan's instance settings.
        /// </summary>
        public void DeletePauseInfoFromConfigFile()
        {
            string sid = id.ToString();
            InstanceManager.Instance.DeleteKey(sid, "Instance", "PauseIndex");
            InstanceManager.Instance.DeleteKey(sid, "Instance", "PauseUntilTime");
            InstanceManager.Instance.DeleteKey(sid, "Instance", "ScheduledBackup");
            pauseIndex = 0;
            pauseUntilTime = string.Empty;
            scheduled = false;
            needsPauseTimer = false;
        }

        /// <summary>
        /// The files in the plan's destination folder, its rules file left out.
        /// </summary>
        public long GetBackedUpCount()
        {
            if (store == null || !Directory.Exists(store.Folder))
            {
                return 0;
            }
            return Directory.GetFiles(store.Folder, "*", SearchOption.AllDirectories).Length
                - (File.Exists(Path.Combine(store.Folder, "DataClad.ProcessingRules.mda")) ? 1 : 0);
        }

        public void SetIdle(bool idle)
        {
            this.idle = idle;
        }

        public void SetWasWaiting(bool wasWaiting)
        {
            this.wasWaiting = wasWaiting;
        }

        public bool WasWaiting()
        {
            return wasWaiting;
        }

        /// <summary>
        /// The files of the running pass not yet done.
        /// </summary>
        public QueueStats GetPendingQueueStats()
        {
            QueueStats stats = new QueueStats();
            stats.count = Interlocked.Read(ref pending);
            return stats;
        }

        /// <summary>
        /// The files that the last pass found in the backup, so far when one runs.
        /// </summary>
        public long GetTotalTipNotDeletedCount()
        {
            return Interlocked.Read(ref tipCount);
        }

        /// <summary>
        /// The bytes of those files.
        /// </summary>
        public long GetTotalTipNotDeletedSpace()
        {
            return Interlocked.Read(ref tipSpace);
        }

        /// <summary>
        /// The store keeps no manifest: none is copied or rebuilt.
        /// </summary>
        public bool IsCopyingManifest()
        {
            return false;
        }

        public bool IsRebuildingManifest()
        {
            return false;
        }

        public bool NeedsVerification()
        {
            return Verifying;
        }

        private void Processing(ProcessingEventHandler handler, ResultCode result, string file)
        {
            if (handler != null)
            {
                ProcessingEventArgs args = new ProcessingEventArgs();
                args.Result = result;
                args.File = file;
                handler(this, args);
            }
        }

        private void NotifyUser(NotifyUserEventArgs.NotifyUserFlag flag)
        {
            MessageSinkControllerNotifyUserHandler handler = OnNotifyUser;
            if (handler != null)
            {
                handler(this, new NotifyUserEventArgs(flag));
            }
        }

        private void StatusChanged()
        {
            EngineControllerStatusChangedHandler handler = OnStatusChanged;
            if (handler != null)
            {
                handler(this, new EngineControllerStatusChangedEventArgs(GetStatus()));
            }
        }
    }
}
