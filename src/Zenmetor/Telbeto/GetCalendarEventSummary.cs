namespace zenmetor.Telbeto
{
    /// <summary>
    /// Get Calendar Event Summary
    /// </summary>
    public class GetCalendarEventSummaryRequest : AbstractGluonMessage

    {
        /// <summary>
        /// Create a GetCalendarEventSummaryRequest.
        /// </summary>
        /// <param name="calendarName">Name of Calendar that contains Event.</param>
        /// <param name="eventName">Name of Event.</param>
        /// <param name="timezone">Offset to UTC in minutes</param>
        public GetCalendarEventSummaryRequest(string calendarName, string eventName, int timezone)
        {
            this.calendarName = calendarName;
            this.eventName = eventName;
            this.timezone = timezone;
            this.passthrough = null;
        }

        /// <summary>
        /// Create a GetCalendarEventSummaryRequest.
        /// </summary>
        /// <param name="calendarName">Name of Calendar that contains Event.</param>
        /// <param name="eventName">Name of Event.</param>
        /// <param name="timezone">Offset to UTC in minutes</param>
        public GetCalendarEventSummaryRequest(string calendarName, string eventName, int timezone, string passthrough)
        {
            this.calendarName = calendarName;
            this.eventName = eventName;
            this.timezone = timezone;
            this.passthrough = passthrough;
        }

        public GetCalendarEventSummaryRequest()
        {

        }

        /// <summary>
        /// Name of calendar that contains Event.
        /// </summary>
        public string calendarName
        {
            get;
            set;
        }

        /// <summary>
        /// Name of Event.
        /// </summary>
        public string eventName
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
        /// passthrough is not printed here, unlike the multi-event requests.
        /// </summary>
        public override string ToString()
        {
            string retval = "GetCalendarEventSummaryRequest: " +
                            "\n  calendarName: " + this.calendarName +
                            "\n  eventName: " + this.eventName +
                            "\n  timezone: " + this.timezone;

            return retval;
        }
    }



    /// <summary>
    /// Holds one summary, which is null when none was set.
    /// </summary>
    public class GetCalendarEventSummaryResponse : AbstractGluonResponseMessage
    {
        public GetCalendarEventSummaryResponse()
        {
            
        }

        public CalendarEventSummary eventSummary
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "GetCalendarEventSummaryResponse: " +
                            "\n  calendarEventSummary: \n" + this.eventSummary +
                            "  " + StatusToString();

            return retval;
        }
    }
}
