/*
 * Asks for inbox totals, with a tag list and passthrough string that are each optional. Four
 * constructors cover every combination of the two, and each unset one stays null.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetInboxStatusRequest : AbstractGluonMessage
    {

        /// <summary>
        /// Neither tags nor passthrough is given, so both are set to null.
        /// </summary>
        public GetInboxStatusRequest()
        {
            this.tags = null;
            this.passthrough = null;
        }

        /// <summary>
        /// Only passthrough is given, so tags is null.
        /// </summary>
        public GetInboxStatusRequest( string passthrough )
        {
            this.tags = null;
            this.passthrough = passthrough;
        }

        public GetInboxStatusRequest( List<string> tags )
        {
            this.tags = tags;
            this.passthrough = null;
        }

        public GetInboxStatusRequest( List<string> tags, string passthrough )
        {
            this.tags = tags;
            this.passthrough = passthrough;
        }

        public List<string> tags { get; set; }

        override public string ToString()
        {
            string tagString = string.Empty;
            if( tags != null ) {
                // A null or empty tag list both print as an empty tags line. For example,
                // ["x","y"] prints "x, y".
                tagString = String.Join( ", ", tags.ToArray() );
            }

            string returnString = "GetInboxStatusRequest: " +
                    "\n  tags: " + tagString +
                    "\n  passthrough: " + passthrough; 
            return returnString;
        }
    }
}
