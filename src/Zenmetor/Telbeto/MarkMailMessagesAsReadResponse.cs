/*
 * Carries the count of messages marked read and the base-class status. The count reads 0 until
 * set.
 */
namespace zenmetor.Telbeto
{
    public class MarkMailMessagesAsReadResponse : AbstractGluonResponseMessage
    {
        public MarkMailMessagesAsReadResponse()
        {
        }

        /// <summary>
        /// An int, so an unset count prints the same as a real zero.
        /// </summary>
        public int numberOfMessagesMarked { get; set; }

        override public string ToString()
        {
            string returnString = "MarkMailMessagesAsReadResponse: " +
                    "\n  numberOfMessagesMarked: " + numberOfMessagesMarked +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
