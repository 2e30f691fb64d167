using System;
using UnityEngine;

/// <summary>
/// Get calendar event.
/// </summary>
namespace zenmetor.Telbeto 
{
    /// <summary>
    /// Requests one named event from one calendar.
    /// </summary>
    public class GetCalendarEventMessage: GluonMessage<GetCalendarEventRequest, GetCalendarEventResponse>
    {
        public delegate void OnResponse(GetCalendarEventMessage getCalendarEventMessage);
        /// <summary>
        /// Delegate to handle a getCalendarEventMessage response
        /// </summary>
        public OnResponse onResponse;
        
        /// <summary>
        /// Constructor that accepts an already initialized request object
        /// </summary>
        /// <param name="req">GetCalendarEventRequest request object</param>
        
        public GetCalendarEventMessage(string calendarName, string eventName, int timezone) : this(new GetCalendarEventRequest(calendarName, eventName, timezone)) {}
        
        /// <summary>
        /// The parameterless constructor leaves the names unset, so validation fails until they are
        /// filled in.
        /// </summary>
        public GetCalendarEventMessage() : this(new GetCalendarEventRequest()) {}
        
        public GetCalendarEventMessage(GetCalendarEventRequest req) : base(req)   
        {
        }
        
        /// <summary>
        /// Sends the message to the server
        /// </summary>
        /// <param name="deleg">Delegate that will be invoked upon the response</param>
        
        public void Send(OnResponse deleg)
        {
            // Set before Send, so the callback is in place if completion comes at once.
            onResponse = deleg;
            Send();
        }
        public void Send(OnResponse deleg, float timeout)
        {
            onResponse = deleg;
            Send(timeout);
        }
   

        /// <summary>
        /// Base completion runs before the user delegate.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            
            if (onResponse != null)
                onResponse(this);
        }
        
        /// <summary>
        /// Both names must be non-null; empty strings still pass.
        /// </summary>
        protected override bool ValidateRequest()
        {
            
            if (request.calendarName == null) return false;
            
            if (request.eventName == null) return false;
            
            return true;    
        }
    }
}
