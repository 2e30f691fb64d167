namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class DeleteAllAttributesMessage is a class that models the Gluon.DeleteAllAttributes API from serverapi
    /// </summary>
    public class DeleteAllAttributesMessage : GluonMessage< DeleteAllAttributesRequest, DeleteAllAttributesResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.DeleteAllAttributes API
        ///</summary>
        public delegate void OnResponse( DeleteAllAttributesMessage deleteAllAttributesMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    DeleteAllAttributesMessage Initializes a new instance of the DeleteAllAttributesMessage class using the parameters bellow
        /// </summary>
        public DeleteAllAttributesMessage( string playerId  )
            : this( new DeleteAllAttributesRequest  ( playerId  )   )
        {

        }

        ///<summary>
        /// Constructor    DeleteAllAttributesMessage initilaized a new instance of the DeleteAllAttributesMessage class using a request of type
        /// DeleteAllAttributesRequest
        /// </summary>
        public DeleteAllAttributesMessage( DeleteAllAttributesRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.DeleteAllAttributes API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before the send so that the reply finds it. A later Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.DeleteAllAttributes API and triggers the OnResponse delegate once it gets a response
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
            // The callback runs after base completion, and only when a delegate exists.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The player id must be non-null. An empty id still passes this check.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.playerId == null )
            {
                return false;
            }
            // A player id is present.
            return true;
        }
    }
}
