/*
 * Represents one occurrence of a recurring calendar event as plain data, with its own id, times,
 * tags, state, data blob and transition state; CalendarEventSummary holds these in its instances
 * list.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// A single occurrence of a recurring Calendar Event.
    /// </summary>
    public class RecurringEventInstance
    {
        /// <summary>
        /// Copies each argument as given, so tags and data are shared with the caller. There is no
        /// ToString override, so concatenating an instance yields its type name.
        /// </summary>
        public RecurringEventInstance(string eventId, long startTime, long endTime, List<string> tags, CalendarEventState state, byte[] data, CalendarEventTransitionState transitionState)
        {
            this.eventId = eventId;
            this.startTime = startTime;
            this.endTime = endTime;
            this.tags = tags;
            this.state = state;
            this.data = data;
            this.transitionState = transitionState;
        }

        public RecurringEventInstance()
        {

        }

        public string eventId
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

        public CalendarEventTransitionState transitionState
        {
            get;
            set;
        }
    }
}
