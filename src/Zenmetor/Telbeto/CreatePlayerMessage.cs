namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class CreatePlayerMessage is a class that models the Gluon.CreatePlayer API from serverapi
    /// </summary>
    public class CreatePlayerMessage : GluonMessage< CreatePlayerRequest, CreatePlayerResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.CreatePlayer API
        ///</summary>
        public delegate void OnResponse( CreatePlayerMessage createPlayerMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    CreatePlayerMessage Initializes a new instance of the CreatePlayerMessage class using the parameters bellow
        /// </summary>
        public CreatePlayerMessage( string loginId, string password, string gameId, PlatformType platform, string store  )
            : this( new CreatePlayerRequest  ( loginId, password, gameId, platform, store  )   )
        {

        }

        ///<summary>
        /// Constructor    CreatePlayerMessage initilaized a new instance of the CreatePlayerMessage class using a request of type
        /// CreatePlayerRequest
        /// </summary>
        public CreatePlayerMessage( CreatePlayerRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.CreatePlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A repeated Send
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.CreatePlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg, Single timeout )
        {
            // The same order applies here, with the timeout passed through unchanged.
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
        /// Login id, password and game id must be non-null. Empty strings pass. Platform and store
        /// are not checked.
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
