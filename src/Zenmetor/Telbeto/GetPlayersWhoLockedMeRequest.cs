/*
 * Asks for one window of players, given a result limit, a starting offset and a list of attribute
 * names. An optional passthrough string comes with it.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetPlayersWhoLockedMeRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null. The three values are stored as given, without checks.
        /// </summary>
        public GetPlayersWhoLockedMeRequest( int maxResultsToReturn, int firstResult, List<string> attributeNames )
        {
            this.maxResultsToReturn = maxResultsToReturn;
            this.firstResult = firstResult;
            this.attributeNames = attributeNames;
            this.passthrough = null;
        }

        public GetPlayersWhoLockedMeRequest( int maxResultsToReturn, int firstResult, List<string> attributeNames, string passthrough )
        {
            this.maxResultsToReturn = maxResultsToReturn;
            this.firstResult = firstResult;
            this.attributeNames = attributeNames;
            this.passthrough = passthrough;
        }

        public int maxResultsToReturn { get; set; }

        /// <summary>
        /// The offset of the first result within the full list. Together with maxResultsToReturn it
        /// selects the window, for example offset 20 with a limit of 10.
        /// </summary>
        public int firstResult { get; set; }

        public List<string> attributeNames { get; set; }

        override public string ToString()
        {
            string stringOfAttributes = String.Empty;
            if ( attributeNames != null ) {
                foreach( string attribute in attributeNames ) {
                    // Names are separated by single spaces with a trailing one. A null list prints
                    // an empty line.
                    stringOfAttributes += attribute + " ";
                }
            }

            string returnString = "GetPlayersWhoLockedMeRequest: " +
                    "\n  maxResultsToReturn: " + maxResultsToReturn +
                    "\n  firstResult: " + firstResult +
                    "\n  attributeNames: " + stringOfAttributes  +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
