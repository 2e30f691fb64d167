using System;
using UnityEngine;

/// <summary>
/// Custom game server message.
/// </summary>
namespace zenmetor.Telbeto 
{
    /// <summary>
    /// Sends a payload to the custom game server named by cgsId.
    /// </summary>
    public class CustomGameServerMessageMessage: GluonMessage<CustomGameServerMessageRequest, CustomGameServerMessageResponse>
    {
        public delegate void OnResponse(CustomGameServerMessageMessage customGameServerMessageMessage);
        /// <summary>
        /// Delegate to handle a customGameServerMessageMessage response
        /// </summary>
        public OnResponse onResponse;
        
        /// <summary>
        /// Constructor that accepts an already initialized request object
        /// </summary>
        /// <param name="req">CustomGameServerMessageRequest request object</param>
        
        public CustomGameServerMessageMessage(object payload, string cgsId) : this(new CustomGameServerMessageRequest(payload, cgsId)) {}
        
        public CustomGameServerMessageMessage(CustomGameServerMessageRequest req) : base(req)   
        {
        }
        
        /// <summary>
        /// Sends the message to the server
        /// </summary>
        /// <param name="deleg">Delegate that will be invoked upon the response</param>
        
        public void Send(OnResponse deleg)
        {
            // The delegate is set before sending, so a response that completes at once still finds
            // it.
            onResponse = deleg;
            Send();
        }
        public void Send(OnResponse deleg, float timeout)
        {
            onResponse = deleg;
            Send(timeout);
        }
   

        /// <summary>
        /// Base completion runs first, so the delegate sees the finished message state.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            
            if (onResponse != null)
                onResponse(this);
        }
        
        /// <summary>
        /// Only cgsId is required; a null payload passes this check.
        /// </summary>
        protected override bool ValidateRequest()
        {
            
            if (request.cgsId == null) return false;
            
            return true;    
        }
    }
}
