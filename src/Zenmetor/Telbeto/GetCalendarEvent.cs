namespace zenmetor.Telbeto
{
    /// <summary>
    /// Get Calendar Event
    /// </summary>
    public class GetCalendarEventRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Create a GetCalendarRequest.
        /// </summary>
        /// <param name="calendarName">Name of Calendar that contains Event.</param>
        /// <param name="eventName">Name of Event.</param>
        /// <param name="timezone">Offset to UTC in minutes</param>
        public GetCalendarEventRequest(string calendarName, string eventName, int timezone)
        {
            this.calendarName = calendarName;
            this.eventName = eventName;
            this.timezone = timezone;
            this.passthrough = null;
        }

        /// <summary>
        /// Create a GetCalendarRequest.
        /// </summary>
        /// <param name="calendarName">Name of Calendar that contains Event.</param>
        /// <param name="eventName">Name of Event.</param>
        /// <param name="timezone">Offset to UTC in minutes</param>
        public GetCalendarEventRequest(string calendarName, string eventName, int timezone, string passthrough)
        {
            this.calendarName = calendarName;
            this.eventName = eventName;
            this.timezone = timezone;
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Parameterless form leaves passthrough and both names null and timezone at zero.
        /// </summary>
        public GetCalendarEventRequest()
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

        public override string ToString()
        {
            string retval = "GetCalendarEventRequest: " +
                            "\n  calendarName: " + this.calendarName +
                            "\n  eventName: " + this.eventName +
                            "\n  timezone: " + this.timezone;

            return retval;
        }
    }

    /// <summary>
    /// Holds a single event, which is null when none was set; that prints as an empty value.
    /// </summary>
    public class GetCalendarEventResponse : AbstractGluonResponseMessage
    {
        public GetCalendarEventResponse()
        {
            
        }

        public CalendarEvent calendarEvent
        {
            get;
            set;
        }

        public override string ToString()
        {
            // The event block already ends in a newline, so the status line follows directly after
            // two spaces of indent.
            string retval = "GetCalendarEventResponse: " +
                            "\n  calendarEvent: \n" + this.calendarEvent +                           
                            "  " + StatusToString();

            return retval;
        }
    }
}
