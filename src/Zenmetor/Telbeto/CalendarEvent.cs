using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Calendar Event
    /// </summary>
    public class CalendarEvent
    {
        /// <summary>
        /// Create a Calendar Event.
        /// </summary>
        public CalendarEvent(string calendarName, string eventName, long startTime, long endTime, int timezone, List<string> tags, CalendarEventState state, byte[] data)
        {
            this.calendarName = calendarName;
            this.eventName = eventName;
            this.startTime = startTime;
            this.endTime = endTime;
            this.timezone = timezone;
            this.tags = tags;
            this.state = state;
            this.data = data;
        }

        // default constructor needed for JSON deserialization
        public CalendarEvent()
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
        /// Timestamp when Event starts - in milliseconds in UTC (adjust for timezone), e.g. as returned from Javascript's Date.getTime() 
        /// </summary>
        public long startTime
        {
            get;
            set;
        }

        /// <summary>
        /// Timestamp when Event ends - in milliseconds in UTC (adjust for timezone), e.g. as returned from Javascript's Date.getTime() 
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
        /// List of tags. Tags are used to filter Events when getting multiple Events.
        /// </summary>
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

        /// <summary>
        /// Raw event payload; ToString shows only the array's type name, not its bytes.
        /// </summary>
        public byte[] data
        {
            get;
            set;
        }

        /// <summary>
        /// Returns an indented block that ends in a newline, which GetCalendarEventsResponse relies
        /// on when it joins events one per line.
        /// </summary>
        public override string ToString()
        {
            string tagStr = string.Empty;
            if (this.tags != null)
            {
                foreach (string tag in this.tags)
                {
                    tagStr = tagStr + tag + " ";
                }
            }

            string retval = "    calendarName: " + this.calendarName +
                            "\n    eventName: " + this.eventName +                            
                            "\n    startTime: " + this.startTime +
                            "\n    endTime: " + this.endTime +
                            "\n    timezone: " + this.timezone +                           
                            "\n    tags: " + tagStr +
                            "\n    state: " + this.state + 
                            "\n    data: " + this.data + "\n";

            return retval;
        }
    }
}
