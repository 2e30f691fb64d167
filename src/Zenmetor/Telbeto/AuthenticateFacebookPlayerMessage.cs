namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class AuthenticateFacebookPlayerMessage is a class that models the Gluon.AuthenticateFacebookPlayer API from serverapi
    /// </summary>
    public class AuthenticateFacebookPlayerMessage : GluonMessage< AuthenticateFacebookPlayerRequest, AuthenticateFacebookPlayerResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.AuthenticateFacebookPlayer API
        ///</summary>
        public delegate void OnResponse( AuthenticateFacebookPlayerMessage authenticateFacebookPlayerMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    AuthenticateFacebookPlayerMessage Initializes a new instance of the AuthenticateFacebookPlayerMessage class using the parameters bellow
        /// </summary>
        public AuthenticateFacebookPlayerMessage( string loginId, string accessToken, string clientId, string clientSecret, string gameId, PlatformType platform, string store  )
            : this( new AuthenticateFacebookPlayerRequest  ( loginId, accessToken, clientId, clientSecret, gameId, platform, store  )   )
        {

        }

        ///<summary>
        /// Constructor    AuthenticateFacebookPlayerMessage initilaized a new instance of the AuthenticateFacebookPlayerMessage class using a request of type
        /// AuthenticateFacebookPlayerRequest
        /// </summary>
        public AuthenticateFacebookPlayerMessage( AuthenticateFacebookPlayerRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.AuthenticateFacebookPlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before the request goes out so that the reply can reach it.
            // Sending again overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.AuthenticateFacebookPlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg, Single timeout )
        {
            // As above, with the timeout passed through unchanged.
            onResponse = deleg;
            Send( timeout );
        }

        ///<summary>
        /// Function CompleteRequest is called once we get a response back from a request; this writes to reuqest's response to
        /// this current message, and also triggers the delegate 'onResponse' which was passed in by the user of this object
        /// </summary>
        override protected  void  CompleteRequest(  )
        {
            // The base completes the message before the callback sees it. When no delegate is set,
            // nothing is called.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// This fails on the first null among login id, access token, client id, client secret and
        /// game id. Empty values are accepted. Platform and store are not checked.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.loginId == null )
            {
                return false;
            }
            if ( this.request.accessToken == null )
            {
                return false;
            }
            if ( this.request.clientId == null )
            {
                return false;
            }
            if ( this.request.clientSecret == null )
            {
                return false;
            }
            if ( this.request.gameId == null )
            {
                return false;
            }
            // All five strings are present.
            return true;
        }
    }
}
