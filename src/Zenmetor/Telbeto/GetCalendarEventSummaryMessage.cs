using System;
using UnityEngine;

/// <summary>
/// Get calendar event summary.
/// </summary>
namespace zenmetor.Telbeto 
{
    /// <summary>
    /// Single-event summary, keyed by calendar and event name.
    /// </summary>
    public class GetCalendarEventSummaryMessage: GluonMessage<GetCalendarEventSummaryRequest, GetCalendarEventSummaryResponse>
    {
        public delegate void OnResponse(GetCalendarEventSummaryMessage getCalendarEventSummaryMessage);
        /// <summary>
        /// Delegate to handle a getCalendarEventSummaryMessage response
        /// </summary>
        public OnResponse onResponse;
        
        /// <summary>
        /// Constructor that accepts an already initialized request object
        /// </summary>
        /// <param name="req">GetCalendarEventSummaryRequest request object</param>
        
        public GetCalendarEventSummaryMessage(string calendarName, string eventName, int timezone) : this(new GetCalendarEventSummaryRequest(calendarName, eventName, timezone)) {}
        
        /// <summary>
        /// This constructor leaves the names unset, so validation fails unless they are assigned.
        /// </summary>
        public GetCalendarEventSummaryMessage() : this(new GetCalendarEventSummaryRequest()) {}
        
        public GetCalendarEventSummaryMessage(GetCalendarEventSummaryRequest req) : base(req)   
        {
        }
        
        /// <summary>
        /// Sends the message to the server
        /// </summary>
        /// <param name="deleg">Delegate that will be invoked upon the response</param>
        
        public void Send(OnResponse deleg)
        {
            // Set before Send, so a quick completion still finds the delegate.
            onResponse = deleg;
            Send();
        }
        public void Send(OnResponse deleg, float timeout)
        {
            onResponse = deleg;
            Send(timeout);
        }
   

        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            
            if (onResponse != null)
                onResponse(this);
        }
        
        /// <summary>
        /// Both names are required; the timezone is not checked.
        /// </summary>
        protected override bool ValidateRequest()
        {
            
            if (request.calendarName == null) return false;
            
            if (request.eventName == null) return false;
            
            return true;    
        }
    }
}
