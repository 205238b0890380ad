/*
 * Keeps a list of per-plan preference entries and saves it to or loads it from an XML file with
 * XmlSerializer. The serializer reaches the protected list only through the CategoryPreferences
 * property, so an entry is written or read back only if it has a non-empty SinkID. Lookups by
 * PlanID use a binary search, which assumes the list stays ordered by PlanID without regard to
 * case; SetPerferedState keeps that order by inserting at the position the search reports. Lookups
 * by category or by sink scan the list in order and return the first match.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;


namespace QuateLix.Backup
{
    public class Preferences
    {
        #region Protected Members

        /// <summary>
        /// Backing store for all entries. When filled through SetPerferedState it stays sorted by
        /// Preference.CompareTo, which GetPreferedState(string) and SetPerferedState rely on.
        /// </summary>
        protected List<Preference> _preferences = new List<Preference>();

        #endregion Protected Members

        #region Public Classes

        /// <summary>
        /// One saved entry. Its public fields, except Revert, are written as XML by the serializer,
        /// and CompareTo orders entries by PlanID for the binary searches in the outer class.
        /// </summary>
        [XmlRoot(@"PerferedState")]
        public class Preference : System.IComparable<Preference>
        {
            public bool VerifyRequired    = false;

            public string       PlanID        = string.Empty;
            public string       SinkID        = string.Empty;
            public string       CategoryID    = string.Empty;

            /// <summary>
            /// Not written to XML, so after Deserialize it holds its default of true until the
            /// CategoryPreferences getter copies Selected into it.
            /// </summary>
            [XmlIgnore]
            public bool         Revert        = true;

            public bool         Selected      = true;
            public bool         Paused        = true;

            #region Constructors

            public Preference()
            {
            }

            /// <summary>
            /// Also used by GetPreferedState(string) to build a probe entry whose only meaningful
            /// field for the search is PlanID.
            /// </summary>
            public Preference(string plan)
            {
                this.PlanID   = plan;
            }

            #endregion Constructors 

            #region Interface System.IComparable<Preference>

            /// <summary>
            /// Case-insensitive ordinal-free comparison of PlanID only, so "Plan" and "PLAN" are
            /// the same key and the other fields play no part in equality.
            /// </summary>
            public int CompareTo(Preference other)
            {
                return string.Compare(this.PlanID, other.PlanID, true);
            }
            #endregion Interface System.IComparable<Preference>
        }

        #endregion Public Classes 

        #region Constructor

        public Preferences()
        {
        }

        #endregion Constructor

        #region Public Accessors

        /// <summary>
        /// The only serialized view of the list. Entries with a null or empty SinkID are dropped
        /// both when writing and when reading, so they never persist across a save and load.
        /// </summary>
        [XmlElement("PreferedStates")]
        public Preference[] CategoryPreferences
        {
            get
            {
                List<Preference> preferences = new List<Preference>();
                foreach (Preference preference in _preferences.ToArray())
                {
                    if (!string.IsNullOrEmpty(preference.SinkID))
                    {
                        // Reading the property has a side effect: each returned entry's Revert is
                        // set to its current Selected value, which also changes the shared object
                        // held in the list.
                        preference.Revert = preference.Selected;
                        preferences.Add(preference);
                    }
                }
                return preferences.ToArray();
            }
            set
            {
                // Assigning replaces the whole list; null leaves it empty. Entries are added in
                // the given order, not re-sorted.
                _preferences.Clear();
                if (null != value)
                {
                    foreach (Preference preference in value)
                    {
                        if (!string.IsNullOrEmpty(preference.SinkID))
                        {
                            _preferences.Add(preference);
                        }
                    }
                }
            }
        }

        #endregion Public Accessors 

        #region Methods

        /// <summary>
        /// Linear scan that returns the first entry whose CategoryID matches ignoring case, or null
        /// when none does.
        /// </summary>
        public Preference GetPreferedStateFromCategory(string CategoryID)
        {
            Preference result = null;
            foreach (Preference preference in _preferences.ToArray())
            {
                if (0 == string.Compare(preference.CategoryID, CategoryID, true))
                {
                    result = preference;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the entry for the plan (PlanID, case-insensitively), or null if there is none.
        /// </summary>
        public Preference GetPreferedState(string planID)
        {
            // BinarySearch returns a negative number when no entry has the PlanID, which is mapped
            // to null.
            int index = _preferences.BinarySearch(new Preference(planID));
            return (0 > index) ? null : _preferences[index];
        }

        /// <summary>
        /// Returns the entry whose SinkID names the sink, or null if there is none.
        /// </summary>
        public Preference GetPreferedState(System.Guid sinkID)
        {
            // Entries whose SinkID is not valid GUID text are skipped, so a corrupt SinkID makes
            // that entry unreachable here without raising an error.
            foreach (Preference preference in _preferences.ToArray())
            {
                System.Guid id;
                if (System.Guid.TryParse(preference.SinkID, out id) && id == sinkID)
                {
                    return preference;
                }
            }
            return null;
        }

        public void SetPerferedState(Preference preference)
        {
            // Adds or replaces by PlanID. For entries "a" and "c", inserting "b" gives
            // BinarySearch -2, and ~(-2) = 1 places it between them; an existing PlanID is
            // overwritten in place, so no duplicate PlanIDs are created.
            int index = _preferences.BinarySearch(preference);
            if (0 > index)
            {
                _preferences.Insert(~index, preference);
            }
            else
            {
                _preferences[index] = preference;
            }
        }

        /// <summary>
        /// Deserialize given <see cref="Preferences"/> from given file.
        /// </summary>
        /// <param name="path"></param>
        public static Preferences Deserialize(string path)
        {
            // Any failure, whether a missing file, unreadable XML or a serializer error, yields an
            // empty Preferences rather than an exception, so callers cannot tell a missing file
            // from a bad one.
            try
            {
                using (XmlTextReader xmlReader = new XmlTextReader(new StreamReader(path)))
                {
                    // DTDs are rejected and no XmlResolver is set, so the reader does not load
                    // external resources named in the file.
                    xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                    xmlReader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(Preferences));
                    return serializer.Deserialize(xmlReader) as Preferences;
                }
            }
            catch
            {
                return new Preferences();
            }
        }
        /// <summary>
        /// Serialize given <see cref="Preferences"/> to given file, the form Deserialize reads.
        /// </summary>
        public static void Serialize(Preferences preferences, string path)
        {
            // Overwrites the file. Unlike Deserialize there is no catch, so I/O and serializer
            // errors reach the caller.
            using (StreamWriter writer = new StreamWriter(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Preferences));
                serializer.Serialize(writer, preferences);
            }
        }
        #endregion Methods
    }
}
