using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that asks for random groups of a type within a size range. Only the group type is
    /// checked.
    /// </summary>
    public class GetRandomGroupsMessage : GluonMessage<GetRandomGroupsRequest, GetRandomGroupsResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetRandomGroupsMessage getRandomGroupsMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public GetRandomGroupsMessage(string groupType, int groupSizeMin, int groupSizeMax, int maxGroupsReturned) : this(new GetRandomGroupsRequest(groupType, groupSizeMin, groupSizeMax, maxGroupsReturned)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetRandomGroupsMessage(GetRandomGroupsRequest req) : base(req) {}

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

        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// The size bounds and the result count are not compared or range-checked here, so a
        /// minimum above the maximum still passes.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.groupType == null)
                return false; // must have group type
            return true;
        }
    }
}
