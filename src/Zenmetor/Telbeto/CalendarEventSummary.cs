/*
 * Holds a calendar event summary as plain data: the fields of a single event, a recurrence type
 * with its own start and end bounds, the settings that tie it to a custom game server, and a list
 * of RecurringEventInstance occurrences. The full constructor copies each argument straight into
 * its property with no validation, so the caller's tag list, instance list and data array are
 * shared rather than copied. ToString turns every property into one indented line for logging.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{  
    public class CalendarEventSummary
    {
        public CalendarEventSummary(string gameId, string calendarName, string eventName, RecurrenceType recurrenceType,
            long recurrenceStartTime, long recurrenceEndTime, long startTime, long endTime, int timezone,  List<string> tags, CalendarEventState state, byte[] data,
            bool notifyCgs, string cgsId, string cgsAlias, CalendarEventTransitionState transitionState, List<RecurringEventInstance> instances)
        {
            this.gameId = gameId;
            this.calendarName = calendarName;
            this.eventName = eventName;
            this.recurrenceType = recurrenceType;
            this.recurrenceStartTime = recurrenceStartTime;
            this.recurrenceEndTime = recurrenceEndTime;
            this.startTime = startTime;
            this.endTime = endTime;
            this.timezone = timezone;
            this.tags = tags;
            this.state = state;
            this.data = data;
            this.notifyCgs = notifyCgs;
            this.cgsId = cgsId;
            this.cgsAlias = cgsAlias;
            this.transitionState = transitionState;
            this.instances = instances;
        }

        /// <summary>
        /// Leaves every property at its default: null for the strings, lists and array, zero for
        /// the times and timezone, false for notifyCgs, and the zero value of each enum.
        /// </summary>
        public CalendarEventSummary()
        {

        }

        public string gameId
        {
            get;
            set;
        }

        public string calendarName
        {
            get;
            set;
        }

        public string eventName
        {
            get;
            set;
        }

        public long startTime
        {
            get;
            set;
        }

        public long endTime
        {
            get;
            set;
        }

        public int timezone
        {
            get;
            set;
        }

        public List<string> tags
        {
            get;
            set;
        }

        public CalendarEventState state
        {
            get;
            set;
        }

        public byte[] data
        {
            get;
            set;
        }

        public RecurrenceType recurrenceType
        {
            get;
            set;
        }

        /// <summary>
        /// Kept apart from startTime and endTime; the constructor takes the recurrence bounds
        /// before the single start and end, and all four are long, so swapping positional arguments
        /// still compiles.
        /// </summary>
        public long recurrenceStartTime
        {
            get;
            set;
        }
        
        public long recurrenceEndTime
        {
            get;
            set;
        }

        public bool notifyCgs
        {
            get;
            set;
        }

        public string cgsId
        {
            get;
            set;
        }

        public string cgsAlias
        {
            get;
            set;
        }

        public CalendarEventTransitionState transitionState
        {
            get;
            set;
        }

        public List<RecurringEventInstance> instances
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Both lists are null-checked, so a summary built with the parameterless constructor
            // prints nothing after the tags and instances labels instead of throwing.
            string tagStr = string.Empty;
            string instancesStr = string.Empty;
            if (this.tags != null)
            {
                foreach (string tag in this.tags)
                {
                    // Each tag gets a trailing space, so ["pvp", "weekend"] becomes "pvp weekend
                    // ".
                    tagStr = tagStr + tag + " ";
                }
            }
            if (this.instances != null)
            {
                foreach (RecurringEventInstance inst in this.instances)
                {
                    // Each instance is turned into text by concatenation, which calls its
                    // ToString, and is followed by a newline.
                    instancesStr = instancesStr + inst + "\n";
                }
            }

            // data is concatenated as an array reference, so this line shows the array's type name
            // rather than its bytes.
            string retval = "    gameId: " + this.gameId +
                            "\n    calendarName: " + this.calendarName +
                            "\n    eventName: " + this.eventName +
                            "\n    startTime: " + this.startTime +
                            "\n    endTime: " + this.endTime +
                            "\n    timezone: " + this.timezone +
                            "\n    tags: " + tagStr +
                            "\n    state: " + this.state +
                            "\n    data: " + this.data +
                            "\n    recurrenceType: " + this.recurrenceType +
                            "\n    recurrenceStartTime: " + this.recurrenceStartTime +
                            "\n    recurrenceEndTime: " + this.recurrenceEndTime +
                            "\n    notifyCgs: " + this.notifyCgs +
                            "\n    cgsId: " + this.cgsId +
                            "\n    cgsAlias: " + this.cgsAlias +
                            "\n    transitionState: " + this.transitionState +
                            "\n    instances: " + instancesStr + "\n";

            return retval;
        }
    }
}
