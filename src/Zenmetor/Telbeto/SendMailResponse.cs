/*
 * Returns the id of the sent mail, with the base-class status.
 */
namespace zenmetor.Telbeto
{
    public class SendMailResponse : AbstractGluonResponseMessage
    {
        public SendMailResponse()
        {
        }

        /// <summary>
        /// Null until set.
        /// </summary>
        public string id { get; set; }

        override public string ToString()
        {
            string returnString = "SendMailResponse: " +
                    "\n  id: " + id +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
