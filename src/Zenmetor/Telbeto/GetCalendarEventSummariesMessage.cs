using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Get calendar event summaries.
/// </summary>
namespace zenmetor.Telbeto 
{
    /// <summary>
    /// Requests summaries over a time range for lists of calendars and events.
    /// </summary>
    public class GetCalendarEventSummariesMessage: GluonMessage<GetCalendarEventSummariesRequest, GetCalendarEventSummariesResponse>
    {
        public delegate void OnResponse(GetCalendarEventSummariesMessage getCalendarEventSummariesMessage);
        /// <summary>
        /// Delegate to handle a getCalendarEventSummariesMessage response
        /// </summary>
        public OnResponse onResponse;
        
        /// <summary>
        /// Constructor that accepts an already initialized request object
        /// </summary>
        /// <param name="req">GetCalendarEventSummariesRequest request object</param>
        
        public GetCalendarEventSummariesMessage(List<string> calendarNames, List<string> eventNames, long startTime, long endTime, int timezone) : this(new GetCalendarEventSummariesRequest(calendarNames, eventNames, startTime, endTime, timezone)) {}
        
        /// <summary>
        /// This constructor leaves both lists unset, so validation fails unless they are assigned.
        /// </summary>
        public GetCalendarEventSummariesMessage() : this(new GetCalendarEventSummariesRequest()) {}
        
        public GetCalendarEventSummariesMessage(GetCalendarEventSummariesRequest req) : base(req)   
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
        /// Both lists must be non-null; empty lists still pass this check.
        /// </summary>
        protected override bool ValidateRequest()
        {
            
            if (request.calendarNames == null) return false;
            
            if (request.eventNames == null) return false;
            
            return true;    
        }
    }
}
