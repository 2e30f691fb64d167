namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class RegisterFacebookPlayerMessage is a class that models the Gluon.RegisterFacebookPlayer API from serverapi
    /// </summary>
    public class RegisterFacebookPlayerMessage : GluonMessage< RegisterFacebookPlayerRequest, RegisterFacebookPlayerResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.RegisterFacebookPlayer API
        ///</summary>
        public delegate void OnResponse( RegisterFacebookPlayerMessage registerFacebookPlayerMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    RegisterFacebookPlayerMessage Initializes a new instance of the RegisterFacebookPlayerMessage class using the parameters bellow
        /// </summary>
        public RegisterFacebookPlayerMessage( string loginId, string accessToken, string clientId, string clientSecret, string gameId  )
            : this( new RegisterFacebookPlayerRequest  ( loginId, accessToken, clientId, clientSecret, gameId  )   )
        {

        }

        ///<summary>
        /// Constructor    RegisterFacebookPlayerMessage initilaized a new instance of the RegisterFacebookPlayerMessage class using a request of type
        /// RegisterFacebookPlayerRequest
        /// </summary>
        public RegisterFacebookPlayerMessage( RegisterFacebookPlayerRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.RegisterFacebookPlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.RegisterFacebookPlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg, Single timeout )
        {
            // The delegate is stored first, and the timeout is then passed through as given.
            onResponse = deleg;
            Send( timeout );
        }

        ///<summary>
        /// Function CompleteRequest is called once we get a response back from a request; this writes to reuqest's response to
        /// this current message, and also triggers the delegate 'onResponse' which was passed in by the user of this object
        /// </summary>
        override protected  void  CompleteRequest(  )
        {
            // The base completes the message before the delegate reads it. A null delegate is
            // skipped.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// This fails on the first null among login id, access token, client id, client secret and
        /// game id. Empty strings are accepted.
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
