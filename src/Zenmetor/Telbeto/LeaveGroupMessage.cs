using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that leaves one group, identified by name and type.
    /// </summary>
    public class LeaveGroupMessage : GluonMessage<LeaveGroupRequest, LeaveGroupResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(LeaveGroupMessage leaveGroupMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public LeaveGroupMessage(string groupName, string groupType) : this(new LeaveGroupRequest(groupName, groupType)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public LeaveGroupMessage(LeaveGroupRequest req) : base(req) {}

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
        /// Base completion first, then the callback. A null callback is skipped.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// Both name and type are needed to identify the group. A null in either field stops the
        /// send.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.groupName == null)
                return false; // must have group name
            if(request.groupType == null)
                return false; // must have group type
            return true;
        }
    }
}
