namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class AuthenticatePlayerMessage is a class that models the Gluon.AuthenticatePlayer API from serverapi
    /// </summary>
    public class AuthenticatePlayerMessage : GluonMessage< AuthenticatePlayerRequest, AuthenticatePlayerResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.AuthenticatePlayer API
        ///</summary>
        public delegate void OnResponse( AuthenticatePlayerMessage authenticatePlayerMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    AuthenticatePlayerMessage Initializes a new instance of the AuthenticatePlayerMessage class using the parameters bellow
        /// </summary>
        public AuthenticatePlayerMessage( string loginId, string password, string gameId, PlatformType platform, string store  )
            : this( new AuthenticatePlayerRequest  ( loginId, password, gameId, platform, store  )   )
        {

        }

        ///<summary>
        /// Constructor    AuthenticatePlayerMessage initilaized a new instance of the AuthenticatePlayerMessage class using a request of type
        /// AuthenticatePlayerRequest
        /// </summary>
        public AuthenticatePlayerMessage( AuthenticatePlayerRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.AuthenticatePlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply can find it. A repeated Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.AuthenticatePlayer API and triggers the OnResponse delegate once it gets a response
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
            // The callback runs only after base completion, and only if a delegate was given.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Login id, password and game id are required as non-null. Empty strings pass. Platform
        /// and store are not checked.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.loginId == null )
            {
                return false;
            }
            if ( this.request.password == null )
            {
                return false;
            }
            if ( this.request.gameId == null )
            {
                return false;
            }
            // All three fields are present.
            return true;
        }
    }
}
