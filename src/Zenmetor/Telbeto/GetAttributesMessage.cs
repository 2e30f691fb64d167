namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class GetAttributesMessage is a class that models the Gluon.GetAttributes API from serverapi
    /// </summary>
    public class GetAttributesMessage : GluonMessage< GetAttributesRequest, GetAttributesResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.GetAttributes API
        ///</summary>
        public delegate void OnResponse( GetAttributesMessage getAttributesMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    GetAttributesMessage Initializes a new instance of the GetAttributesMessage class using the parameters bellow
        /// </summary>
        public GetAttributesMessage( string playerId, List< string > attributeNames  )
            : this( new GetAttributesRequest  ( playerId, attributeNames  )   )
        {

        }

        ///<summary>
        /// Constructor    GetAttributesMessage initilaized a new instance of the GetAttributesMessage class using a request of type
        /// GetAttributesRequest
        /// </summary>
        public GetAttributesMessage( GetAttributesRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetAttributes API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetAttributes API and triggers the OnResponse delegate once it gets a response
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
            // The base finishes the message before the delegate sees it. A null delegate is
            // skipped.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The player id and the name list must be non-null. An empty list still passes.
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
