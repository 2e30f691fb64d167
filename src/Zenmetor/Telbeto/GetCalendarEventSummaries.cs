using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Get Multiple Calendar Event Summaries
    /// </summary>
    public class GetCalendarEventSummariesRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Create a request to get events for one or many calendars.
        /// </summary>
        /// <param name="calendarNames">List of calendar names that contains Events; empty if entire game.</param>
        /// <param name="eventNames">List of event names.</param>
        /// <param name="startTime">Timestamp for start of time range to query.</param>
        /// <param name="endTime">Timestamp for end of time range to query.</param>
        /// <param name="timezone">Offset to UTC in minutes.</param>
        public GetCalendarEventSummariesRequest(List<string> calendarNames, List<string> eventNames, long startTime, long endTime, int timezone)
        {
            // Assignment order differs from the parameter order but has no effect, since each
            // setter only stores its value.
            this.calendarNames = calendarNames;
            this.eventNames = eventNames;
            this.timezone = timezone;
            this.startTime = startTime;
            this.endTime = endTime;
            passthrough = null;
        }

        /// <summary>
        /// Create a request to get events for one or many calendars.
        /// </summary>
        /// <param name="calendarNames">List of calendar names that contains Events; empty if entire game.</param>
        /// <param name="eventNames">List of event names.</param>
        /// <param name="startTime">Timestamp for start of time range to query.</param>
        /// <param name="endTime">Timestamp for end of time range to query.</param>
        /// <param name="timezone">Offset to UTC in minutes.</param>
        public GetCalendarEventSummariesRequest(List<string> calendarNames, List<string> eventNames, long startTime, long endTime, int timezone, string passthrough)
        {
            this.calendarNames = calendarNames;
            this.eventNames = eventNames;
            this.timezone = timezone;
            this.startTime = startTime;
            this.endTime = endTime;
            this.passthrough = passthrough;
        }

        public GetCalendarEventSummariesRequest()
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
        /// List of event names.
        /// </summary>
        public List<string> eventNames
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
        /// Null name lists print as empty values; every name is followed by a space.
        /// </summary>
        public override string ToString()
        {
            string calendarStr = string.Empty, eventStr = string.Empty;
            if (this.calendarNames != null)
            {
                foreach (string name in this.calendarNames)
                {
                    calendarStr = calendarStr + name + " ";
                }
            }
            if (this.eventNames != null)
            {
                foreach (string name in this.eventNames)
                {
                    eventStr = eventStr + name + " ";
                }
            }

            string retval = "GetCalendarEventSummariesRequest: " +
                            "\n  calendarNames: " + calendarStr +
                            "\n  eventNames: " + eventStr +
                            "\n  startTime: " + this.startTime +
                            "\n  endTime: " + this.endTime +
                            "\n  timezone: " + this.timezone +                         
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }

    /// <summary>
    /// Holds the summaries that match the request, which may be null.
    /// </summary>
    public class GetCalendarEventSummariesResponse : AbstractGluonResponseMessage
    {
        public GetCalendarEventSummariesResponse()
        {
            
        }

        public List<CalendarEventSummary> events
        {
            get;
            set;
        }

        public override string ToString()
        {
            string eventStr = string.Empty;
            if (this.events != null)
            {
                foreach (CalendarEventSummary ev in this.events)
                {
                    // Each summary block already ends in a newline, so adding another leaves a
                    // blank line between summaries.
                    eventStr = eventStr + ev + "\n";
                }
            }

            string retval = "GetCalendarEventSummariesResponse: " +
                            "\n  events: \n" + eventStr +
                            "  " + StatusToString();

            return retval;
        }
    }
}
