using System;
using System.Threading;
using CyviZo.Logging;

namespace CyviZo.Utils
{
    public class BackedOff
    {
        public static readonly BackedOff Instance = new BackedOff();

        long mBackOffTime = DateTime.MinValue.Ticks;

        public BackedOff()
        {
            //do nothing
        }

        public void BackOffNeeded()
        {
            bool backedOff = IsBackedOff();

            // is it backed off?
            if (backedOff)
            {
                // increasing so we don't take both cpus
                // wait 1 sec before returning
                Thread.Sleep(1000);
                return;
            }
            else
            {
                //still want to give other threads on the cpu
                // a chance to run
                Thread.Sleep(0);
                return;
            }            
        }


        public long BackOffTime
        {
            get
            {
                return mBackOffTime;
            }
            set
            {
                mBackOffTime = value;
            }
        }

        /// <summary>
        /// The program's settings for how long (BackOffScanDuration) and how often (BackOffScanInterval)
        /// the engine's scans back off.
        /// </summary>
        public long BackOffScanDuration { get; set; }

        public long BackOffScanInterval { get; set; }

        public bool IsBackedOff()
        {
            bool ret = false;

            try
            {
                ret = DateTime.Now.Ticks < mBackOffTime;
            }
            catch (Exception e)
            {
                Logger.LogError("### BackedOff::IsBackedOff() - Error getting backoff time - " + e.ToString());
                ret = false;
            }

            return  ret; 
        }
    }
}
