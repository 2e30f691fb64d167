using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that requests one page of group metadata. No field is checked before sending.
    /// </summary>
    public class GetMyGroupsMetaDataMessage : GluonMessage<GetMyGroupsMetaDataRequest, GetMyGroupsMetaDataResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetMyGroupsMetaDataMessage getMyGroupsMetaDataMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public GetMyGroupsMetaDataMessage(int pageIndex, int pageSize) : this(new GetMyGroupsMetaDataRequest(pageIndex, pageSize)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetMyGroupsMetaDataMessage(GetMyGroupsMetaDataRequest req) : base(req) {}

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
        /// Base completion runs first, then the stored callback, if one was given, gets this
        /// message.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        protected override bool ValidateRequest()
        {
            // Page index and page size are ints and cannot be null, so every request passes this
            // check, including zero or negative values.
            return true;
        }
    }
}
