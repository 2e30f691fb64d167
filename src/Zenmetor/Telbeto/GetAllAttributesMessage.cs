namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class GetAllAttributesMessage is a class that models the Gluon.GetAllAttributes API from serverapi
    /// </summary>
    public class GetAllAttributesMessage : GluonMessage< GetAllAttributesRequest, GetAllAttributesResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.GetAllAttributes API
        ///</summary>
        public delegate void OnResponse( GetAllAttributesMessage getAllAttributesMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    GetAllAttributesMessage Initializes a new instance of the GetAllAttributesMessage class using the parameters bellow
        /// </summary>
        public GetAllAttributesMessage( string playerId  )
            : this( new GetAllAttributesRequest  ( playerId  )   )
        {

        }

        ///<summary>
        /// Constructor    GetAllAttributesMessage initilaized a new instance of the GetAllAttributesMessage class using a request of type
        /// GetAllAttributesRequest
        /// </summary>
        public GetAllAttributesMessage( GetAllAttributesRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetAllAttributes API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before the send so that a reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetAllAttributes API and triggers the OnResponse delegate once it gets a response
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
            // The base completes first, then the delegate runs if one is set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Only a null player id fails. An empty id passes.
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
