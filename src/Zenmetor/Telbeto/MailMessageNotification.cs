
/*
 * Wraps one mail message in a notification message with an optional passthrough string. ToString
 * prints the wrapped message under a heading.
 */
namespace zenmetor.Telbeto
{
    public class MailMessageNotification : AbstractGluonMessage
    {
        public MailMessageNotification( MailMessage message )
        {
            this.message = message;
            this.passthrough = null;
        }

        public MailMessageNotification( MailMessage message, string passthrough )
        {
            this.message = message;
            this.passthrough = passthrough;
        }

        /// <summary>
        /// The parameterless form leaves message null and passthrough as the base class sets it.
        /// </summary>
        public MailMessageNotification()
        {
        }

        public MailMessage message { get; set; }

        override public string ToString()
        {
            // A null message concatenates as empty, leaving just the heading line.
            string returnString = "MailMessageNotification: " +
                    "\n  message: \n" + message +
                    "\n  passthrough: " + passthrough; 
            return returnString;
        }
    }
}
