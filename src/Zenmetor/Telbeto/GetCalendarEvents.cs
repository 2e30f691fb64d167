using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Get Multiple Calendar Events
    /// </summary>
    public class GetCalendarEventsRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Create a request to get events for one or many calendars.
        /// </summary>
        /// <param name="calendarNames">List of calendar names that contains Events; empty if entire game.</param>
        /// <param name="startTime">Timestamp for start of time range to query.</param>
        /// <param name="endTime">Timestamp for end of time range to query.</param>
        /// <param name="timezone">Offset to UTC in minutes.</param>
        /// <param name="tagsFilter">Only events with these tags are returned; optional - pass empty list or null.</param>
        /// <param name="stateFilter">Only events with these states are returned; optional - pass empty list or null.</param>
        public GetCalendarEventsRequest(List<string> calendarNames, long startTime, long endTime, int timezone, List<string> tagsFilter, List<CalendarEventState> stateFilter)
        {
            this.calendarNames = calendarNames;
            this.startTime = startTime;
            this.endTime = endTime;
            this.timezone = timezone;
            this.tagsFilter = tagsFilter;
            this.stateFilter = stateFilter;
            this.passthrough = null;
        }

        /// <summary>
        /// Create a request to get events for one or many calendars.
        /// </summary>
        /// <param name="calendarNames">List of calendar names that contains Events; empty if entire game.</param>
        /// <param name="startTime">Timestamp for start of time range to query.</param>
        /// <param name="endTime">Timestamp for end of time range to query.</param>
        /// <param name="timezone">Offset to UTC in minutes.</param>
        /// <param name="tagsFilter">Only events with these tags are returned; optional - pass empty list or null.</param>
        /// <param name="stateFilter">Only events with these states are returned; optional - pass empty list or null.</param>
        public GetCalendarEventsRequest(List<string> calendarNames, long startTime, long endTime, int timezone, List<string> tagsFilter, List<CalendarEventState> stateFilter, string passthrough)
        {
            this.calendarNames = calendarNames;
            this.startTime = startTime;
            this.endTime = endTime;
            this.timezone = timezone;
            this.tagsFilter = tagsFilter;
            this.stateFilter = stateFilter;
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Leaves every list null, which the comments treat as no filter; calendarNames null as
        /// opposed to empty is not distinguished here.
        /// </summary>
        public GetCalendarEventsRequest()
        {

        }

        /// <summary>
        /// List of calendar names that contains Events; empty if entire game.
        /// </summary>
        public List<string> calendarNames
        {
            get;
            set;
        }

        /// <summary>
        /// Timestamp for start of time range to query
        /// </summary>
        public long startTime
        {
            get;
            set;
        }

        /// <summary>
        /// Timestamp for end of time range to query
        /// </summary>
        public long endTime
        {
            get;
            set;
        }

        /// <summary>
        /// Offset to UTC in minutes
        /// </summary>
        public int timezone
        {
            get;
            set;
        }

        /// <summary>
        /// Only events with these tags are returned; null or empty means no tag filter.
        /// </summary>
        public List<string> tagsFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Only events in these states are returned; null or empty means no state filter.
        /// </summary>
        public List<CalendarEventState> stateFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Null lists print as empty values; every list entry is followed by a space.
        /// </summary>
        public override string ToString()
        {
            string nameStr = string.Empty, tagsStr = string.Empty, stateStr = string.Empty;
            if (this.calendarNames != null)
            {
                foreach (string name in this.calendarNames)
                {
                    nameStr = nameStr + name + " ";
                }
            }
            if (this.tagsFilter != null)
            {
                foreach (string tag in this.tagsFilter)
                {
                    tagsStr = tagsStr + tag + " ";
                }
            }
            if (this.stateFilter != null)
            {
                foreach (CalendarEventState state in this.stateFilter)
                {
                    stateStr = stateStr + state + " ";
                }
            }

            string retval = "GetCalendarEventsRequest: " +
                            "\n  calendarNames: " + nameStr +
                            "\n  startTime: " + this.startTime +
                            "\n  endTime: " + this.endTime +
                            "\n  timezone: " + this.timezone +
                            "\n  tagsFilter: " + tagsStr +
                            "\n  stateFilter: " + stateStr +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }

    /// <summary>
    /// Holds the matching events; it may be null when nothing was set.
    /// </summary>
    public class GetCalendarEventsResponse : AbstractGluonResponseMessage
    {
        public GetCalendarEventsResponse()
        {
            
        }

        public List<CalendarEvent> events
        {
            get;
            set;
        }

        public override string ToString()
        {
            string eventStr = string.Empty;
            if (this.events != null)
            {
                foreach (CalendarEvent ev in this.events)
                {
                    // Each event block ends with its own newline and another is appended here, so
                    // events are separated by a blank line.
                    eventStr = eventStr + ev + "\n";
                }
            }

            string retval = "GetCalendarEventsResponse: " +
                            "\n  events: \n" + eventStr +
                            "  " + StatusToString();

            return retval;
        }
    }
}
