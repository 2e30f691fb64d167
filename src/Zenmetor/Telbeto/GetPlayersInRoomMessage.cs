using System;
using UnityEngine;

/// <summary>
/// Returns a list of players that are registered to a room. Limited to Cafe Gluon rooms.
/// </summary>
namespace zenmetor.Telbeto 
{
    /// <summary>
    /// Lists the players registered to one room.
    /// </summary>
    public class GetPlayersInRoomMessage: GluonMessage<GetPlayersInRoomRequest, GetPlayersInRoomResponse>
    {
        public delegate void OnResponse(GetPlayersInRoomMessage getPlayersInRoomMessage);
        /// <summary>
        /// Delegate to handle a getPlayersInRoomMessage response
        /// </summary>
        public OnResponse onResponse;
        
        /// <summary>
        /// Constructor that accepts an already initialized request object
        /// </summary>
        /// <param name="req">GetPlayersInRoomRequest request object</param>
        
        public GetPlayersInRoomMessage(string roomName) : this(new GetPlayersInRoomRequest(roomName)) {}
        
        public GetPlayersInRoomMessage(GetPlayersInRoomRequest req) : base(req)   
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
        /// Only a null room name is rejected; an empty one passes.
        /// </summary>
        protected override bool ValidateRequest()
        {
            
            if (request.roomName == null) return false;
            
            return true;    
        }
    }
}
