namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class ForgotEmailPasswordMessage is a class that models the Gluon.ForgotEmailPassword API from serverapi
    /// </summary>
    public class ForgotEmailPasswordMessage : GluonMessage< ForgotEmailPasswordRequest, ForgotEmailPasswordResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.ForgotEmailPassword API
        ///</summary>
        public delegate void OnResponse( ForgotEmailPasswordMessage forgotEmailPasswordMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    ForgotEmailPasswordMessage Initializes a new instance of the ForgotEmailPasswordMessage class using the parameters bellow
        /// </summary>
        public ForgotEmailPasswordMessage( string email, string gameId  )
            : this( new ForgotEmailPasswordRequest  ( email, gameId  )   )
        {

        }

        ///<summary>
        /// Constructor    ForgotEmailPasswordMessage initilaized a new instance of the ForgotEmailPasswordMessage class using a request of type
        /// ForgotEmailPasswordRequest
        /// </summary>
        public ForgotEmailPasswordMessage( ForgotEmailPasswordRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.ForgotEmailPassword API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A repeated Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.ForgotEmailPassword API and triggers the OnResponse delegate once it gets a response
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
            // Base completion comes before the callback, which is skipped without a delegate.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The email and game id must be non-null. An empty or malformed email is not rejected
        /// here.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.email == null )
            {
                return false;
            }
            if ( this.request.gameId == null )
            {
                return false;
            }
            // Both fields are present.
            return true;
        }
    }
}
