/*
 * Holds one page of sent mail with paging totals and the base-class status. ToString prints each
 * message's own text in sequence.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetSentMailMessagesResponse : AbstractGluonResponseMessage
    {
        public GetSentMailMessagesResponse()
        {
        }

        public int page { get; set; }

        public int size { get; set; }

        public int totalPages { get; set; }

        public long totalSize { get; set; }

        /// <summary>
        /// A null list leaves the messages line empty.
        /// </summary>
        public List<MailMessage> messages { get; set; }

        override public string ToString()
        {

            string stringOfMessages = String.Empty;
            if ( messages != null ) {
                foreach( MailMessage msg in messages ) {
                    stringOfMessages += msg + "\n";
                }
            }

            // The field order here puts totalPages before totalSize, the reverse of the mail-page
            // response. Each message adds its own newline.
            string returnString = "GetSentMailMessagesResponse: " +
                    "\n  page: " + page +
                    "\n  size: " + size +
                    "\n  totalPages: " + totalPages +
                    "\n  totalSize: " + totalSize +
                    "\n  messages: " + stringOfMessages +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
