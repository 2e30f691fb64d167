namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class GetPlayersOnlineMessage is a class that models the Gluon.GetPlayersOnline API from serverapi
    /// </summary>
    public class GetPlayersOnlineMessage : GluonMessage< GetPlayersOnlineRequest, GetPlayersOnlineResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.GetPlayersOnline API
        ///</summary>
        public delegate void OnResponse( GetPlayersOnlineMessage getPlayersOnlineMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    GetPlayersOnlineMessage Initializes a new instance of the GetPlayersOnlineMessage class using the parameters bellow
        /// </summary>
        public GetPlayersOnlineMessage( List< string > playerIds  )
            : this( new GetPlayersOnlineRequest  ( playerIds  )   )
        {

        }

        ///<summary>
        /// Constructor    GetPlayersOnlineMessage initilaized a new instance of the GetPlayersOnlineMessage class using a request of type
        /// GetPlayersOnlineRequest
        /// </summary>
        public GetPlayersOnlineMessage( GetPlayersOnlineRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetPlayersOnline API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before the send so that the reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetPlayersOnline API and triggers the OnResponse delegate once it gets a response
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
            // The base completes first, then the delegate runs if present.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The id list must be non-null. An empty list, or one with null entries, passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.playerIds == null )
            {
                return false;
            }
            // The id list is present.
            return true;
        }
    }
}
