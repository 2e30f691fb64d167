using System;
using UnityEngine;

/// <summary>
/// Get rooms that the current user has joined.
/// The user must first register with the room by calling [rooms/register][rooms_register]
/// </summary>
namespace zenmetor.Telbeto 
{
    /// <summary>
    /// Takes no arguments; the server works out the current user.
    /// </summary>
    public class GetJoinedRoomsMessage: GluonMessage<GetJoinedRoomsRequest, GetJoinedRoomsResponse>
    {
        public delegate void OnResponse(GetJoinedRoomsMessage getJoinedRoomsMessage);
        /// <summary>
        /// Delegate to handle a getJoinedRoomsMessage response
        /// </summary>
        public OnResponse onResponse;
        
        /// <summary>
        /// Constructor that accepts an already initialized request object
        /// </summary>
        /// <param name="req">GetJoinedRoomsRequest request object</param>
        
        public GetJoinedRoomsMessage() : this(new GetJoinedRoomsRequest()) {}
        
        public GetJoinedRoomsMessage(GetJoinedRoomsRequest req) : base(req)   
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
        /// No fields to check, so this always passes.
        /// </summary>
        protected override bool ValidateRequest()
        {
            
            return true;    
        }
    }
}
