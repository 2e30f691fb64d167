/*
 * Carries a count of deleted read messages and the base-class status. The count is zero until it
 * is set.
 */
namespace zenmetor.Telbeto
{
    public class DeleteReadMailMessagesResponse : AbstractGluonResponseMessage
    {
        public DeleteReadMailMessagesResponse()
        {
        }

        /// <summary>
        /// A plain int, defaulting to 0. ToString prints that 0 the same way as a real zero.
        /// </summary>
        public int numberOfMessagesDeleted { get; set; }

        override public string ToString()
        {
            string returnString = "DeleteReadMailMessagesResponse: " +
                    "\n  numberOfMessagesDeleted: " + numberOfMessagesDeleted +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
