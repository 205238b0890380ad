using System;

namespace QuateLix.Model
{
    /// <summary>
    /// One entry of the drive's standby timer list: the text shown and the value sent to the drive
    /// (600 units a minute; UInt32.MaxValue stands for "never").
    /// </summary>
    public class SleeperTimeInfo
    {
        public SleeperTimeInfo(string description, UInt32 actualTime)
        {
            Description = description;
            ActualTime = actualTime;
        }

        public string Description { get; private set; }
        public UInt32 ActualTime { get; private set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
