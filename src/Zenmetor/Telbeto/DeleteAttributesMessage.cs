namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class DeleteAttributesMessage is a class that models the Gluon.DeleteAttributes API from serverapi
    /// </summary>
    public class DeleteAttributesMessage : GluonMessage< DeleteAttributesRequest, DeleteAttributesResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.DeleteAttributes API
        ///</summary>
        public delegate void OnResponse( DeleteAttributesMessage deleteAttributesMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    DeleteAttributesMessage Initializes a new instance of the DeleteAttributesMessage class using the parameters bellow
        /// </summary>
        public DeleteAttributesMessage( string playerId, List< string > attributeNames  )
            : this( new DeleteAttributesRequest  ( playerId, attributeNames  )   )
        {

        }

        ///<summary>
        /// Constructor    DeleteAttributesMessage initilaized a new instance of the DeleteAttributesMessage class using a request of type
        /// DeleteAttributesRequest
        /// </summary>
        public DeleteAttributesMessage( DeleteAttributesRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.DeleteAttributes API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.DeleteAttributes API and triggers the OnResponse delegate once it gets a response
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
            // The base completes the message before the delegate sees it. A null delegate is
            // skipped.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The player id and the name list must be non-null. An empty list, or one with duplicate
        /// or null entries, still passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.playerId == null )
            {
                return false;
            }
            if ( this.request.attributeNames == null )
            {
                return false;
            }
            // Both fields are present.
            return true;
        }
    }
}
