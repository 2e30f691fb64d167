/*
 * Asks for a mail to be sent from one player id to another with a subject and body. Tags and a
 * nullable expiry date are optional. In all three constructors passthrough is set to null, so it
 * can only come through its setter.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class SendMailRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Tags and expiry are both null here, so the request has neither.
        /// </summary>
        public SendMailRequest( string fromPlayerId, string toPlayerId, string subject, string body )
        {
            this.fromPlayerId = fromPlayerId;
            this.toPlayerId = toPlayerId;
            this.subject = subject;
            this.body = body;
            this.tags = null;
            this.expiryDate = null;
            this.passthrough = null;
        }

        /// <summary>
        /// Adds tags; expiryDate stays null.
        /// </summary>
        public SendMailRequest( string fromPlayerId, string toPlayerId, string subject, string body, List<string> tags )
        {
            this.fromPlayerId = fromPlayerId;
            this.toPlayerId = toPlayerId;
            this.subject = subject;
            this.body = body;
            this.tags = tags;
            this.expiryDate = null;
            this.passthrough = null;
        }

        /// <summary>
        /// Passing null for expiryDate gives the same result as the five-argument overload.
        /// </summary>
        public SendMailRequest( string fromPlayerId, string toPlayerId, string subject, string body, List<string> tags, DateTime? expiryDate )
        {
            this.fromPlayerId = fromPlayerId;
            this.toPlayerId = toPlayerId;
            this.subject = subject;
            this.body = body;
            this.tags = tags;
            this.expiryDate = expiryDate;
            this.passthrough = null;
        }

        public string fromPlayerId { get; set; }

        public string toPlayerId { get; set; }

        /// <summary>
        /// Display helpers on the mail message split this text on a fixed three-part separator when
        /// it is read back.
        /// </summary>
        public string subject { get; set; }

        public string body { get; set; }

        public List<string> tags { get; set; }

        /// <summary>
        /// A nullable DateTime, so null stands for no expiry date rather than a zero date.
        /// </summary>
        public DateTime? expiryDate { get; set; }

        override public string ToString()
        {
            String stringOfTags = string.Empty;
            if( tags != null ) {
                foreach( string tag in tags ) {
                    // Tags are separated by single spaces with a trailing one, so ["a"] prints "a
                    // ".
                    stringOfTags += tag + " ";
                }
            }

            string returnString = "SendMailRequest: " +
                    "\n  fromPlayerId: " + fromPlayerId +
                    "\n  toPlayerId: " + toPlayerId +
                    "\n  subject: " + subject + 
                    "\n  body: " + body + 
                    "\n  tags: " + stringOfTags +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
