namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class RegisterEmailPlayerMessage is a class that models the Gluon.RegisterEmailPlayer API from serverapi
    /// </summary>
    public class RegisterEmailPlayerMessage : GluonMessage< RegisterEmailPlayerRequest, RegisterEmailPlayerResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.RegisterEmailPlayer API
        ///</summary>
        public delegate void OnResponse( RegisterEmailPlayerMessage registerEmailPlayerMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    RegisterEmailPlayerMessage Initializes a new instance of the RegisterEmailPlayerMessage class using the parameters bellow
        /// </summary>
        public RegisterEmailPlayerMessage( string loginId, string email, string password, string gameId  )
            : this( new RegisterEmailPlayerRequest  ( loginId, email, password, gameId  )   )
        {

        }

        ///<summary>
        /// Constructor    RegisterEmailPlayerMessage initilaized a new instance of the RegisterEmailPlayerMessage class using a request of type
        /// RegisterEmailPlayerRequest
        /// </summary>
        public RegisterEmailPlayerMessage( RegisterEmailPlayerRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.RegisterEmailPlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A later Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.RegisterEmailPlayer API and triggers the OnResponse delegate once it gets a response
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
            // The callback follows base completion and is skipped when no delegate is set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Login id, email, password and game id must each be non-null. Empty strings still pass.
        /// This constructor takes no platform or store.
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
            // All four fields are present.
            return true;
        }
    }
}
