/*
 * Asks for the read mail of one recipient to be deleted, with a tag list attached and an optional
 * passthrough string. ToString joins the tags with commas for display.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class DeleteReadMailMessagesRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Same as the three-argument overload except that passthrough is null. The list reference
        /// is stored as given.
        /// </summary>
        public DeleteReadMailMessagesRequest( string recipientPlayerId, List<string> tags )
        {
            this.recipientPlayerId = recipientPlayerId;
            this.tags = tags;
            this.passthrough = null;
        }

        public DeleteReadMailMessagesRequest( string recipientPlayerId, List<string> tags, string passthrough )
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
                // String.Join puts separators only between items, so ["a","b"] prints as "a, b"
                // and an empty list prints nothing.
                tagStr = String.Join( ", ", tags.ToArray() );
            }

            string returnString = "DeleteReadMailMessagesRequest: " +
                    "\n  recipientPlayerId: " + recipientPlayerId +
                    "\n  tags: " + tagStr +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
