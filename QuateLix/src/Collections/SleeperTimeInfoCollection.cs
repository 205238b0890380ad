/*
 * Builds the fixed list of sleep-timer choices with localized captions and finds an entry by its
 * stored time or by its caption. Each lookup puts its key in a static field, and a static
 * predicate reads that field while List.FindIndex runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using WDLocale;
using QuateLix.Model;

namespace QuateLix.Collections
{
    public class SleeperTimeInfoCollection : List<SleeperTimeInfo>
    {
        public SleeperTimeInfoCollection()
            : base()
        { }

        public void Load()
        {
            SleeperTimeInfo info;
            // The pattern's {0} is filled with a localized number word, so one format string
            // yields all five captions; each ActualTime is the minute count times 600, e.g. 10 *
            // 600 = 6000, and entries keep the order they are added in.
            string pattern = LocaleMgr.Instance.LookupString("SETTINGS_MENUITEM_AFTERNMINUTES");
            string elementName = string.Format(pattern, LocaleMgr.Instance.LookupString("GENERIC_NUMBER_10"));
            info = new SleeperTimeInfo(elementName, 10 * 600);
            Add(info);

            elementName = string.Format(pattern, LocaleMgr.Instance.LookupString("GENERIC_NUMBER_15"));
            info = new SleeperTimeInfo(elementName, 15 * 600); Add(info);

            elementName = string.Format(pattern, LocaleMgr.Instance.LookupString("GENERIC_NUMBER_30"));
            info = new SleeperTimeInfo(elementName, 30 * 600); Add(info);

            elementName = string.Format(pattern, LocaleMgr.Instance.LookupString("GENERIC_NUMBER_45"));
            info = new SleeperTimeInfo(elementName, 45 * 600); Add(info);

            elementName = string.Format(pattern, LocaleMgr.Instance.LookupString("GENERIC_NUMBER_90"));
            info = new SleeperTimeInfo(elementName, 90 * 600); Add(info);

            // The last entry stores UInt32.MaxValue, so FindItem(UInt32.MaxValue) returns index 5.
            info = new SleeperTimeInfo(LocaleMgr.Instance.LookupString("SETTINGS_MENUITEM_NEVER"), UInt32.MaxValue);
            Add(info);
        }

        /// <summary>
        /// Static, so the key is shared by every instance and stays until the next FindItem call;
        /// FindIndex returns -1 when no entry matches.
        /// </summary>
        static UInt32 _findTime;
        public int FindItem(UInt32 actualTime)
        {
            _findTime = actualTime;
            return FindIndex(FindByActualTime);
        }

        static string _findDescription;
        public int FindItem(string description)
        {
            _findDescription = description;
            return FindIndex(FindByDescription);
        }

        static bool FindByDescription(SleeperTimeInfo info)
        {
            // string.Equals is ordinal and case-sensitive, so only the exact localized caption
            // built in Load matches.
            return info.Description.Equals(_findDescription);
        }
        static bool FindByActualTime(SleeperTimeInfo info)
        {
            return info.ActualTime == _findTime;
        }
    }
}
