namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class ConsumeInAppPurchaseMessage is a class that models the Gluon.ConsumeInAppPurchase API from serverapi
    /// </summary>
    public class ConsumeInAppPurchaseMessage : GluonMessage< ConsumeInAppPurchaseRequest, ConsumeInAppPurchaseResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.ConsumeInAppPurchase API
        ///</summary>
        public delegate void OnResponse( ConsumeInAppPurchaseMessage consumeInAppPurchaseMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    ConsumeInAppPurchaseMessage Initializes a new instance of the ConsumeInAppPurchaseMessage class using the parameters bellow
        /// </summary>
        public ConsumeInAppPurchaseMessage( string receipt  )
            : this( new ConsumeInAppPurchaseRequest  ( receipt  )   )
        {

        }

        ///<summary>
        /// Constructor    ConsumeInAppPurchaseMessage initilaized a new instance of the ConsumeInAppPurchaseMessage class using a request of type
        /// ConsumeInAppPurchaseRequest
        /// </summary>
        public ConsumeInAppPurchaseMessage( ConsumeInAppPurchaseRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.ConsumeInAppPurchase API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before the send so that a reply can reach it. Sending again
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.ConsumeInAppPurchase API and triggers the OnResponse delegate once it gets a response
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
            // Base completion happens before the callback, so the delegate reads the completed
            // message. A null delegate is skipped.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The receipt is the only field, and only null is refused, so an empty receipt passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.receipt == null )
            {
                return false;
            }
            // A receipt is present.
            return true;
        }
    }
}
