using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that removes a given player from a named group of a given type.
    /// </summary>
    public class RemovePlayerFromGroupMessage : GluonMessage<RemovePlayerFromGroupRequest, RemovePlayerFromGroupResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(RemovePlayerFromGroupMessage removePlayerFromGroupMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public RemovePlayerFromGroupMessage(string groupName, string groupType, string playerId) : this(new RemovePlayerFromGroupRequest(groupName, groupType, playerId)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public RemovePlayerFromGroupMessage(RemovePlayerFromGroupRequest req) : base(req) {}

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
        /// Base completion runs before the callback is invoked with this message.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// All three fields must be present: group name, group type and the id of the player to
        /// remove.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.groupName == null)
                return false; // must have group name
            if(request.groupType == null)
                return false; // must have group type
            if(request.playerId == null)
                return false; // must have player id
            return true;
        }
    }
}
