/*
 * Returns total and unread mail counts, held as long values, along with the base-class status.
 */
namespace zenmetor.Telbeto
{
    public class GetInboxStatusResponse : AbstractGluonResponseMessage
    {
        public GetInboxStatusResponse()
        {
        }

        /// <summary>
        /// Both counts stay at 0 until set, so an unfilled response prints zeros.
        /// </summary>
        public long totalMailCount { get; set; }

        public long unreadMailCount { get; set; }

        override public string ToString()
        {
            string returnString = "GetInboxStatusResponse: " +
                    "\n  totalMailCount: " + totalMailCount +
                    "\n  unreadMailCount: " + unreadMailCount +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
