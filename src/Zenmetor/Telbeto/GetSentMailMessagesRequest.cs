/*
 * Asks for one page of sent mail by page number and page size. Tags and a passthrough string are
 * optional, and the four constructors cover each combination of those two.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetSentMailMessagesRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Neither optional value is given, so both tags and passthrough are null.
        /// </summary>
        public GetSentMailMessagesRequest( int page, int size )
        {
            this.page = page;
            this.size = size;
            this.tags = null;
            this.passthrough = null;
        }

        /// <summary>
        /// Passthrough only; tags is null.
        /// </summary>
        public GetSentMailMessagesRequest( int page, int size, string passthrough )
        {
            this.page = page;
            this.size = size;
            this.tags = null;
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Tags only; passthrough is null. The list reference is stored as given.
        /// </summary>
        public GetSentMailMessagesRequest( int page, int size, List<string> tags )
        {
            this.page = page;
            this.size = size;
            this.tags = tags;
            this.passthrough = null;
        }

        public GetSentMailMessagesRequest( int page, int size, List<string> tags, string passthrough )
        {
            this.page = page;
            this.size = size;
            this.tags = tags;
            this.passthrough = passthrough;
        }

        public int page { get; set; }

        public int size { get; set; }

        public List<string> tags { get; set; }

        override public string ToString()
        {
            string stringOfTags = String.Empty;
            if ( tags != null ) {
                foreach( string tag in tags ) {
                    // Tags are separated by single spaces, so ["a","b"] prints "a b " with a
                    // trailing space.
                    stringOfTags += tag + " ";
                }
            }

            string returnString = "GetSentMailMessagesRequest: " +
                    "\n  page: " + page +
                    "\n  size: " + size +
                    "\n  tags: " + stringOfTags +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
