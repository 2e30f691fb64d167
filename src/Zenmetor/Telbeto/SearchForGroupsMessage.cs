using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that searches groups by a search type and string, one page at a time.
    /// </summary>
    public class SearchForGroupsMessage : GluonMessage<SearchForGroupsRequest, SearchForGroupsResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SearchForGroupsMessage searchForGroupsMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SearchForGroupsMessage(SearchForGroupsRequest.SearchType searchType, string searchString, string groupType, int pageSize, int pageIndex) : this(new SearchForGroupsRequest(searchType, searchString, groupType, pageSize, pageIndex)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SearchForGroupsMessage(SearchForGroupsRequest req) : base(req) {}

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
        /// The search type is an enum and the page values are ints, so only the two strings can
        /// fail here. An empty search string passes.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.searchString == null)
                return false; // must have search string
            if(request.groupType == null)
                return false; // must have group type
            return true;
        }
    }
}
