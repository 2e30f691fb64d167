/*
 * Holds one page of mail messages with the page number, page size and totals, plus the base-class
 * status. ToString prints every message's own multi-line text.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetMailResponse : AbstractGluonResponseMessage
    {
        public GetMailResponse()
        {
        }

        public int page { get; set; }

        public int size { get; set; }

        /// <summary>
        /// totalSize is a long while the page counts are ints. All of them read 0 until set.
        /// </summary>
        public long totalSize { get; set; }

        public int totalPages { get; set; }

        public List<MailMessage> messages { get; set; }

        override public string ToString()
        {

            string stringOfMessages = String.Empty;
            if ( messages != null ) {
                foreach( MailMessage msg in messages ) {
                    // Each message already ends its own text with a newline, so appending another
                    // leaves a blank line between messages.
                    stringOfMessages += msg + "\n";
                }
            }

            string returnString = "GetMailResponse: " +
                    "\n  page: " + page +
                    "\n  size: " + size +
                    "\n  totalSize: " + totalSize +
                    "\n  totalPages: " + totalPages +
                    "\n  messages: " + stringOfMessages +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
