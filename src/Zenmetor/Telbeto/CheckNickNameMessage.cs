namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class CheckNickNameMessage is a class that models the Gluon.CheckNickName API from serverapi
    /// </summary>
    public class CheckNickNameMessage : GluonMessage< CheckNickNameRequest, CheckNickNameResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.CheckNickName API
        ///</summary>
        public delegate void OnResponse( CheckNickNameMessage checkNickNameMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    CheckNickNameMessage Initializes a new instance of the CheckNickNameMessage class using the parameters bellow
        /// </summary>
        public CheckNickNameMessage( string nickName, string gameId  )
            : this( new CheckNickNameRequest  ( nickName, gameId  )   )
        {

        }

        ///<summary>
        /// Constructor    CheckNickNameMessage initilaized a new instance of the CheckNickNameMessage class using a request of type
        /// CheckNickNameRequest
        /// </summary>
        public CheckNickNameMessage( CheckNickNameRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.CheckNickName API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A later Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.CheckNickName API and triggers the OnResponse delegate once it gets a response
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
            // The base finishes the message before the delegate runs. Without a delegate, nothing
            // is called.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The nickname and game id must be non-null. An empty nickname still passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.nickName == null )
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
