/*
 * Returns one mail message, or none, with the base-class status. ToString prints the message's own
 * indented text.
 */
namespace zenmetor.Telbeto
{
    public class GetMailMessageByIdResponse : AbstractGluonResponseMessage
    {
        public GetMailMessageByIdResponse()
        {
        }

        public MailMessage mail { get; set; }

        override public string ToString()
        {
            // When mail is null, mailString stays null. Concatenation treats a null string as
            // empty, so the line reads just "mail: ".
            string mailString = null;
            if( mail != null ) {
                mailString = mail.ToString();
            }

            string returnString = "GetMailMessageByIdResponse: " +
                    "\n  mail: " + mailString +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
