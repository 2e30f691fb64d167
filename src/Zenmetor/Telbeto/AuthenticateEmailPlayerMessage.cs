namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class AuthenticateEmailPlayerMessage is a class that models the Gluon.AuthenticateEmailPlayer API from serverapi
    /// </summary>
    public class AuthenticateEmailPlayerMessage : GluonMessage< AuthenticateEmailPlayerRequest, AuthenticateEmailPlayerResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.AuthenticateEmailPlayer API
        ///</summary>
        public delegate void OnResponse( AuthenticateEmailPlayerMessage authenticateEmailPlayerMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    AuthenticateEmailPlayerMessage Initializes a new instance of the AuthenticateEmailPlayerMessage class using the parameters bellow
        /// </summary>
        public AuthenticateEmailPlayerMessage( string loginId, string email, string password, string gameId, PlatformType platform, string store  )
            : this( new AuthenticateEmailPlayerRequest  ( loginId, email, password, gameId, platform, store  )   )
        {

        }

        ///<summary>
        /// Constructor    AuthenticateEmailPlayerMessage initilaized a new instance of the AuthenticateEmailPlayerMessage class using a request of type
        /// AuthenticateEmailPlayerRequest
        /// </summary>
        public AuthenticateEmailPlayerMessage( AuthenticateEmailPlayerRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.AuthenticateEmailPlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that a reply finds it. A later Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.AuthenticateEmailPlayer API and triggers the OnResponse delegate once it gets a response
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
            // Base completion comes before the callback, so the delegate reads a finished message.
            // A null delegate means no callback.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Login id, email, password and game id must be non-null. Empty strings still pass.
        /// Platform and store are not checked.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.loginId == null )
            {
                return false;
            }
            if ( this.request.email == null )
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
            // Every required field was present.
            return true;
        }
    }
}
