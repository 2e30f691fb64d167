/*
 * Turns parsed configuration tables into descriptor objects for modifications, time windows and
 * version info. Each constructor walks its table's keys and keeps only the ones it knows, so
 * absent keys leave fields at their defaults and unknown keys are ignored. A modification's "data"
 * table becomes one LiveOpsDataDesc per non-empty sheet, and its "conditions" table becomes a
 * LiveOpsConditionDesc.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Zenmetor.LiveOps
{
    public class LiveOpsModificationDesc
    {
        private LiveOpsConditionDesc conditionDesc;
        private List<string> bookNamesArray = new List<string>();

        /// <summary>
        /// Maps book name to LiveOpsDataDesc and holds exactly the sheets that are also listed in
        /// bookNamesArray.
        /// </summary>
        private Hashtable dataContentMap = new Hashtable();

        public LiveOpsModificationDesc(string modificationName, Hashtable hashtable)
        {
            ModificationName = modificationName;
            // Every modification starts disabled, and callers move it on through the setter.
            CurModificationState = LiveOpsManager.ModificationState.MS_DISABLE;
            // Hashtable keys come in no fixed order, so book names are listed in enumeration
            // order, not in the order of the source text.
            foreach (string first in hashtable.Keys)
            {
                if (first == "data")
                {
                    Hashtable dataHashtable = (Hashtable)hashtable[first];
                    bookNamesArray = new List<string>();
                    foreach (string bookname in dataHashtable.Keys)
                    {
                        ArrayList valuelist = (ArrayList)dataHashtable[bookname];

                        if (valuelist.Count == 0)   // data长度为0不存入数据
                        {
                            continue;
                        }
                        LiveOpsDataDesc dataDesc = new LiveOpsDataDesc(bookname, valuelist);
                        // The keys of one Hashtable are distinct, so Add cannot meet a duplicate
                        // here.
                        dataContentMap.Add(bookname, dataDesc);
                        bookNamesArray.Add(bookname);
                    }
                }
                else if (first == "conditions")
                {
                    LiveOpsConditionDesc condition = new LiveOpsConditionDesc(hashtable[first] as Hashtable);
                    // Condition stays null when the table has no "conditions" key.
                    Condition = condition;
                }
            }
        }

        public string ModificationName{ get;set;}
        public LiveOpsConditionDesc Condition { get; set;}
        public LiveOpsManager.ModificationState CurModificationState { get; set;}

        public string[] BookNames
        {
            get
            {
                // Returns a fresh copy on each call, so editing the array leaves the stored names
                // unchanged.
                return bookNamesArray.ToArray();
            }
        }

        public Hashtable GetDataContentMap()
        {
            // Returns the stored table itself, so changes made by the caller show up in this
            // object.
            return dataContentMap;
        }
    }	

    public class LiveOpsTimeDesc
    {

        DateTime startTime;
        DateTime endTime;

        public LiveOpsTimeDesc()
        {
            // MinValue is also what an unassigned DateTime holds, so the table constructor leaves
            // the same value for a missing key.
            startTime = DateTime.MinValue;
            endTime = DateTime.MinValue;
        }

        public LiveOpsTimeDesc(Hashtable hashtable)
        {
            foreach (string first in hashtable.Keys)
            {
                if (first == "start_time")
                {
                    // Parses with the current culture: a malformed string throws FormatException,
                    // and a value that is not a string throws InvalidCastException.
                    StartTime = DateTime.Parse((string)hashtable[first]);
                }
                else if (first == "end_time")
                {
                    EndTime = DateTime.Parse((string)hashtable[first]);
                }
                else if (first == "type")
                {
                    Type = (string)hashtable[first];
                }
            }
        }

        public DateTime StartTime { get{return startTime;}set{startTime = value;}}
        public DateTime EndTime { get{return endTime;}set{endTime = value;}}
        public string Type { get; set;}
    }


    public class LiveOpsVersionDesc
    {
        /// <summary>
        /// Values that are missing or not strings stay null, because as yields null instead of
        /// throwing.
        /// </summary>
        public LiveOpsVersionDesc(Hashtable descHash)
        {
            foreach (string first in descHash.Keys)
            {
                if (first == "mid")
                {
                    curEffectModificationName = descHash[first] as string;
                }
                else if (first == "cgs_id")
                {
                    curCGSID = descHash[first] as string;
                }
                else if (first == "version")
                {
                    curLiveOpsVersion = descHash[first] as string;
                }
            }
        }


        string curLiveOpsVersion;
        string curCGSID;
        string curEffectModificationName;
        
        public string OpsVersion { get {return curLiveOpsVersion; } }
        public string CGSID { get {return curCGSID; } }
        public string ModificationName { get {return curEffectModificationName; } }

        private class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.LiveOpsManager");
            }
        }
    }
}
