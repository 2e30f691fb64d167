/*
 * Asks for one page of mail, giving a page number, a page size and an unread-only flag. Tags and a
 * passthrough string are optional. The four constructors cover the combinations of those two
 * optional values.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetMailRequest : AbstractGluonMessage
    {

        /// <summary>
        /// Tags and passthrough are both set to null here. The page and size values are stored
        /// without any range check.
        /// </summary>
        public GetMailRequest( int page, int size, bool unreadMessagesOnly )
        {
            this.page = page;
            this.size = size;
            this.unreadMessagesOnly = unreadMessagesOnly;
            this.tags = null;
            this.passthrough = null;
        }

        /// <summary>
        /// Passthrough only; tags stays null.
        /// </summary>
        public GetMailRequest( int page, int size, bool unreadMessagesOnly, string passthrough )
        {
            this.page = page;
            this.size = size;
            this.unreadMessagesOnly = unreadMessagesOnly;
            this.tags = null;
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Tags only; passthrough stays null. The list reference is kept, not copied here.
        /// </summary>
        public GetMailRequest( int page, int size, bool unreadMessagesOnly, List<string> tags )
        {
            this.page = page;
            this.size = size;
            this.unreadMessagesOnly = unreadMessagesOnly;
            this.tags = tags;
            this.passthrough = null;
        }

        public GetMailRequest( int page, int size, bool unreadMessagesOnly, List<string> tags, string passthrough )
        {
            this.page = page;
            this.size = size;
            this.unreadMessagesOnly = unreadMessagesOnly;
            this.tags = tags;
            this.passthrough = passthrough;
        }

        public int page { get; set; }

        public int size { get; set; }

        public bool unreadMessagesOnly { get; set; }

        public List<string> tags { get; set; }

        override public string ToString()
        {
            string stringOfTags = String.Empty;
            if ( tags != null ) {
                foreach( string tag in tags ) {
                    // Tags are separated by single spaces with a trailing one, so ["a","b"] prints
                    // "a b ". Unlike the requests that use String.Join, this one leaves that
                    // trailing space.
                    stringOfTags += tag + " ";
                }
            }

            string returnString = "GetMailRequest: " +
                    "\n  page: " + page +
                    "\n  size: " + size +
                    "\n  unreadMessagesOnly: " + unreadMessagesOnly +
                    "\n  tags: " + stringOfTags +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
