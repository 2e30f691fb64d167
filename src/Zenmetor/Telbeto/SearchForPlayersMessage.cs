namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class SearchForPlayersMessage is a class that models the Gluon.SearchForPlayers API from serverapi
    /// </summary>
    public class SearchForPlayersMessage : GluonMessage< SearchForPlayersRequest, SearchForPlayersResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.SearchForPlayers API
        ///</summary>
        public delegate void OnResponse( SearchForPlayersMessage searchForPlayersMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    SearchForPlayersMessage Initializes a new instance of the SearchForPlayersMessage class using the parameters bellow
        /// </summary>
        public SearchForPlayersMessage( PlayerCredentialType playerCredentialType, List< string > identifiers, Int32 maxPlayersToReturn  )
            : this( new SearchForPlayersRequest  ( playerCredentialType, identifiers, maxPlayersToReturn  )   )
        {

        }

        ///<summary>
        /// Constructor    SearchForPlayersMessage initilaized a new instance of the SearchForPlayersMessage class using a request of type
        /// SearchForPlayersRequest
        /// </summary>
        public SearchForPlayersMessage( SearchForPlayersRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.SearchForPlayers API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before the send so that the reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.SearchForPlayers API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg, Single timeout )
        {
            // The delegate is stored first, and the timeout is then passed through unchanged.
            onResponse = deleg;
            Send( timeout );
        }

        ///<summary>
        /// Function CompleteRequest is called once we get a response back from a request; this writes to reuqest's response to
        /// this current message, and also triggers the delegate 'onResponse' which was passed in by the user of this object
        /// </summary>
        override protected  void  CompleteRequest(  )
        {
            // The base finishes first, then the delegate runs if one is set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Only a null identifier list fails. The credential type and the maximum count are value
        /// types and are not checked, so zero or negative counts pass here.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.identifiers == null )
            {
                return false;
            }
            // The identifier list is present.
            return true;
        }
    }
}
