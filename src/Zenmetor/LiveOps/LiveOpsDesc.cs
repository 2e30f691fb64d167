/*
 * Parses decoded JSON hashtables into live-ops descriptions: a set of named modifications, each
 * with a priority condition and named data blocks. LiveOpsDesc builds one LiveOpsModificationDesc
 * for each top-level key. It keeps them both in a list sorted by descending priority and in a map
 * keyed by name, so callers can walk them in priority order or look one up directly.
 */
using System.Collections.Generic;
using System.Collections;
using System;

namespace Zenmetor.LiveOps
{
    public class LiveOpsConditionDesc
    {
        public LiveOpsConditionDesc(Hashtable hashtable)
        {
            // Keys other than priority and tags are ignored; a missing key leaves Priority at 0
            // and TagsList null.
            foreach (string condition in hashtable.Keys)
            {
                if (condition == "priority")
                {
                    // The value must be boxed as a double, or the unboxing cast throws
                    // InvalidCastException; the fraction is truncated, so 2.9 becomes 2.
                    Priority = (int)(double)hashtable[condition];
                }
                else if (condition == "tags")
                {
                    TagsList = (ArrayList)hashtable[condition];
                }
            }
        }

        public int Priority { get; set; }
        public ArrayList TagsList { get; set; }
    }

    public class LiveOpsDataDesc
    {
        public LiveOpsDataDesc(string name, ArrayList dataContentsList)
        {
            DataName = name;
            dataContents = dataContentsList;
        }

        public string DataName { get; set; }
        public ArrayList dataContents { get; set; }

        public object GetDataContentByName(string name)
        {
            return null;
        }
    }

    public class LiveOpsDesc
    {

        public LiveOpsDesc(Hashtable descHash)
        {
            foreach (string key in descHash.Keys)
            {
                AddNewModification(key, (Hashtable)descHash[key]);
            }
            // Sorting happens once, after all keys are added; modifications added later through
            // AddNewModification are appended unsorted.
            modificationList.Sort(new ModificationCompare());
        }

        public void AddNewModification(string name, Hashtable hashtable)
        {
            LiveOpsModificationDesc modDesc = new LiveOpsModificationDesc(name, hashtable);
            modificationList.Add(modDesc);
            // Dictionary.Add throws ArgumentException on a repeated name; keys from one Hashtable
            // are distinct, so only later calls can collide.
            modificationMap.Add(name, modDesc);
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that changes it alters this description's
        /// contents and order.
        /// </summary>
        public ArrayList GetAllModifications()
        {
            return modificationList;
        }

        public LiveOpsModificationDesc GetModifications(string name)
        {
            if (modificationMap.ContainsKey(name))
            {
                return modificationMap[name];
            }
            return null;
        }

        private class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.LiveOpsManager");
            }
        }

        private class ModificationCompare : IComparer
        {
            /// <summary>
            /// Subtracts x's priority from y's, which gives descending order: x at 5 and y at 2
            /// yield -3, so x sorts first. ArrayList.Sort is not stable, so equal priorities have
            /// no fixed order.
            /// </summary>
            public int Compare(object x, object y)
            {
                int comparison =
                  ((LiveOpsModificationDesc)y).Condition.Priority -
                  ((LiveOpsModificationDesc)x).Condition.Priority;

                return comparison;
            }
        }

        private ArrayList modificationList = new ArrayList();
        private Dictionary<string, LiveOpsModificationDesc> modificationMap = new Dictionary<string, LiveOpsModificationDesc>();
    }
}
