namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class AuthenticateSessionMessage is a class that models the Gluon.AuthenticateSession API from serverapi
    /// </summary>
    public class AuthenticateSessionMessage : GluonMessage< AuthenticateSessionRequest, AuthenticateSessionResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.AuthenticateSession API
        ///</summary>
        public delegate void OnResponse( AuthenticateSessionMessage authenticateSessionMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    AuthenticateSessionMessage Initializes a new instance of the AuthenticateSessionMessage class using the parameters bellow
        /// </summary>
        public AuthenticateSessionMessage( string loginId, string sessionId, string gameId  )
            : this( new AuthenticateSessionRequest  ( loginId, sessionId, gameId  )   )
        {

        }

        ///<summary>
        /// Constructor    AuthenticateSessionMessage initilaized a new instance of the AuthenticateSessionMessage class using a request of type
        /// AuthenticateSessionRequest
        /// </summary>
        public AuthenticateSessionMessage( AuthenticateSessionRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.AuthenticateSession API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored ahead of the send so that any reply finds it. Calling Send
            // again replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.AuthenticateSession API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg, Single timeout )
        {
            // The same applies here, with the timeout passed through as given.
            onResponse = deleg;
            Send( timeout );
        }

        ///<summary>
        /// Function CompleteRequest is called once we get a response back from a request; this writes to reuqest's response to
        /// this current message, and also triggers the delegate 'onResponse' which was passed in by the user of this object
        /// </summary>
        override protected  void  CompleteRequest(  )
        {
            // The base completes first, so the delegate sees the finished message. A null delegate
            // is skipped.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Login id, session id and game id must each be non-null. Empty strings are not rejected.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.loginId == null )
            {
                return false;
            }
            if ( this.request.sessionId == null )
            {
                return false;
            }
            if ( this.request.gameId == null )
            {
                return false;
            }
            // All three identifiers are present.
            return true;
        }
    }
}
