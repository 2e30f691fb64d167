/*
 * Asks for a recipient's mail to be marked read, given a list of tags and an optional passthrough
 * string. ToString joins the tags with commas.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class MarkMailMessagesAsReadRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null. The tag list reference is stored as given.
        /// </summary>
        public MarkMailMessagesAsReadRequest( string recipientPlayerId, List<string> tags )
        {
            this.recipientPlayerId = recipientPlayerId;
            this.tags = tags;
            this.passthrough = null;
        }

        public MarkMailMessagesAsReadRequest( string recipientPlayerId, List<string> tags, string passthrough )
        {
            this.recipientPlayerId = recipientPlayerId;
            this.tags = tags;
            this.passthrough = passthrough;
        }

        public string recipientPlayerId { get; set; }

        public List<string> tags { get; set; }

        override public string ToString()
        {
            string tagStr = string.Empty;
            if( tags != null ) {
                // Join separates items only, so ["a","b"] prints "a, b". A null or empty list
                // prints an empty tags line.
                tagStr = string.Join( ", ", tags.ToArray() );
            }

            string returnString = "MarkMailMessagesAsReadRequest: " +
                    "\n  recipientPlayerId: " + recipientPlayerId +
                    "\n  tags: " + tagStr +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
