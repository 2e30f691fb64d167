using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that requests member attributes one page at a time. The parameterless constructor
    /// leaves the request fields to be filled before sending, or validation fails.
    /// </summary>
    public class GetPaginatedGroupMemberAttributesMessage : GluonMessage<GetPaginatedGroupMemberAttributesRequest, GetPaginatedGroupMemberAttributesResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetPaginatedGroupMemberAttributesMessage getPaginatedGroupMemberAttributesMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public GetPaginatedGroupMemberAttributesMessage(string groupName, string groupType, List<string> attributeNames, int pageNumber, int pageSize) : this(new GetPaginatedGroupMemberAttributesRequest(groupName, groupType, attributeNames, pageNumber, pageSize)) {}

        /// <summary>
        /// Optional constructor
        /// </summary>
        public GetPaginatedGroupMemberAttributesMessage() : this(new GetPaginatedGroupMemberAttributesRequest()) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetPaginatedGroupMemberAttributesMessage(GetPaginatedGroupMemberAttributesRequest req) : base(req) {}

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
        /// Base completion runs first, then the callback if one was stored.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// Name, type and attribute list must be non-null. An empty list passes, and page number
        /// and size are not checked.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.groupName == null)
                return false; // must have group name
            if(request.groupType == null)
                return false; // must have group type
            if(request.attributeNames == null)
                return false; // must have attribute names
            return true;
        }
    }
}
