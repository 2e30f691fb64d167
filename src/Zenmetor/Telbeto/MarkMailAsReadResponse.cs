/*
 * Returns the id of the mail that was marked read, with the base-class status.
 */
namespace zenmetor.Telbeto
{
    public class MarkMailAsReadResponse : AbstractGluonResponseMessage
    {
        public MarkMailAsReadResponse()
        {
        }

        /// <summary>
        /// Null until set.
        /// </summary>
        public string id { get; set; }

        override public string ToString()
        {
            string returnString = "MarkMailAsReadResponse: " +
                    "\n  id: " + id +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
