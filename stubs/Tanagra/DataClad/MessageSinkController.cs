// Stand-in for the outside engine Tanagra: one plan (message sink) with its settings, rules, pause state and destination folder.
using System;
using System.IO;
using Tanagra.BMU.Configuration;
using Tanagra.DataClad.Providers;
using Tanagra.Utility;

namespace Tanagra.DataClad
{
    internal class MessageSinkController : MarshalByRefObject, IMessageSinkController
    {
        private readonly Guid id;
        private readonly HardDiskProvider provider = new HardDiskProvider();
        private string name;
        private string planFolder;
        private ProcessingRules rules;
        private DateTime pausedUntil = DateTime.MinValue;
        private bool scheduled;
        private int pauseIndex;
        private string pauseUntilTime;
        private bool needsPauseTimer;
        private bool idle;
        private bool wasWaiting;

        public event ProcessingEventHandler OnProcessingFinish;
        public event MessageSinkControllerNotifyUserHandler OnNotifyUser;
        public event EngineControllerStatusChangedHandler OnStatusChanged;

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

            string dest = settings.GetSettingStr(sid, "ProviderSettings", "dest", null);
            planFolder = dest == null ? null : Path.Combine(dest, RuleConfigInfo.GartelixFolder ?? string.Empty, name);
            if (dest != null && Directory.Exists(dest))
            {
                Directory.CreateDirectory(planFolder);
                rules.WriteXml(Path.Combine(planFolder, "DataClad.ProcessingRules.mda"));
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

        public StatusCode GetStatus()
        {
            return IsPaused() ? StatusCode.UserSuspended : StatusCode.Waiting;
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
            if (planFolder == null || !Directory.Exists(planFolder))
            {
                return 0;
            }
            return Directory.GetFiles(planFolder, "*", SearchOption.AllDirectories).Length
                - (File.Exists(Path.Combine(planFolder, "DataClad.ProcessingRules.mda")) ? 1 : 0);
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
        /// Nothing is queued: the stand-in copies no files.
        /// </summary>
        public QueueStats GetPendingQueueStats()
        {
            return new QueueStats();
        }

        public bool NeedsVerification()
        {
            return Verifying;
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
