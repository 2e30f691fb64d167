using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that removes the group invites a player has received, for the listed group ids.
    /// </summary>
    public class RemoveAllReceivedGroupInvitesMessage : GluonMessage<RemoveAllReceivedGroupInvitesRequest, RemoveAllReceivedGroupInvitesResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(RemoveAllReceivedGroupInvitesMessage removeAllReceivedGroupInvitesMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public RemoveAllReceivedGroupInvitesMessage(string playerId, List<string> groupIds) : this(new RemoveAllReceivedGroupInvitesRequest(playerId, groupIds)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public RemoveAllReceivedGroupInvitesMessage(RemoveAllReceivedGroupInvitesRequest req) : base(req) {}

        /// <summary>
        /// Sends message
        /// </summary>
        /// <param name="deleg">Deleg.</param>
        public void Send(OnResponse deleg)
        {
            this.onResponse = deleg;
            Send();
        }

        /// <summary>
        /// Sends message
        /// </summary>
        /// <param name="deleg">Deleg.</param>
        /// <param name="timeout">Timeout</param>
        public void Send(OnResponse deleg, float timeout)
        {
            this.onResponse = deleg;
            Send(timeout);
        }

        /// <summary>
        /// Base completion first, then the callback if one was stored.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// Player id and the list of group ids must both be non-null. An empty list still passes.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.playerId == null)
                return false; // must have player id
            if(request.groupIds == null)
                return false; // must have group ids
            return true;
        }
    }
}
