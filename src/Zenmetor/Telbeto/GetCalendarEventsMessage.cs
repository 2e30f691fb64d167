using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gets the calendar events.
/// </summary>
namespace zenmetor.Telbeto 
{
    /// <summary>
    /// Lists events in a time range, filtered by tags and state.
    /// </summary>
    public class GetCalendarEventsMessage: GluonMessage<GetCalendarEventsRequest, GetCalendarEventsResponse>
    {
        public delegate void OnResponse(GetCalendarEventsMessage getCalendarEventsMessage);
        /// <summary>
        /// Delegate to handle a getCalendarEventsMessage response
        /// </summary>
        public OnResponse onResponse;
        
        /// <summary>
        /// Constructor that accepts an already initialized request object
        /// </summary>
        /// <param name="req">GetCalendarEventsRequest request object</param>
        
        public GetCalendarEventsMessage(List<string> calendarNames, long startTime, long endTime, int timezone, List<string> tagsFilter, List<CalendarEventState> stateFilter) : this(new GetCalendarEventsRequest(calendarNames, startTime, endTime, timezone, tagsFilter, stateFilter)) {}
        
        /// <summary>
        /// This constructor leaves the required lists unset.
        /// </summary>
        public GetCalendarEventsMessage() : this(new GetCalendarEventsRequest()) {}
        
        public GetCalendarEventsMessage(GetCalendarEventsRequest req) : base(req)   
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
        /// calendarNames and stateFilter must be non-null, while tagsFilter may be null; an empty
        /// stateFilter still passes.
        /// </summary>
        protected override bool ValidateRequest()
        {
            
            if (request.calendarNames == null) return false;
            
            if (request.stateFilter == null) return false;
            
            return true;    
        }
    }
}
