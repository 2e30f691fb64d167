namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class GetAttributesForPlayersMessage is a class that models the Gluon.GetAttributesForPlayers API from serverapi
    /// </summary>
    public class GetAttributesForPlayersMessage : GluonMessage< GetAttributesForPlayersRequest, GetAttributesForPlayersResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.GetAttributesForPlayers API
        ///</summary>
        public delegate void OnResponse( GetAttributesForPlayersMessage getAttributesForPlayersMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    GetAttributesForPlayersMessage Initializes a new instance of the GetAttributesForPlayersMessage class using the parameters bellow
        /// </summary>
        public GetAttributesForPlayersMessage( List< string > playerIds, List< string > attributeNames  )
            : this( new GetAttributesForPlayersRequest  ( playerIds, attributeNames  )   )
        {

        }

        ///<summary>
        /// Constructor    GetAttributesForPlayersMessage initilaized a new instance of the GetAttributesForPlayersMessage class using a request of type
        /// GetAttributesForPlayersRequest
        /// </summary>
        public GetAttributesForPlayersMessage( GetAttributesForPlayersRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetAttributesForPlayers API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A later Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetAttributesForPlayers API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg, Single timeout )
        {
            // The delegate is stored first, and the timeout is then passed on unchanged.
            onResponse = deleg;
            Send( timeout );
        }

        ///<summary>
        /// Function CompleteRequest is called once we get a response back from a request; this writes to reuqest's response to
        /// this current message, and also triggers the delegate 'onResponse' which was passed in by the user of this object
        /// </summary>
        override protected  void  CompleteRequest(  )
        {
            // The callback runs after base completion, only when a delegate exists.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Both lists must be non-null. Empty lists, and duplicate or null entries inside them,
        /// still pass.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.playerIds == null )
            {
                return false;
            }
            if ( this.request.attributeNames == null )
            {
                return false;
            }
            // Both lists are present.
            return true;
        }
    }
}
