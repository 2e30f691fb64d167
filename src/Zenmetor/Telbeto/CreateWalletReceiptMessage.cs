namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class CreateWalletReceiptMessage is a class that models the Gluon.CreateWalletReceipt API from serverapi
    /// </summary>
    public class CreateWalletReceiptMessage : GluonMessage< CreateWalletReceiptRequest, CreateWalletReceiptResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.CreateWalletReceipt API
        ///</summary>
        public delegate void OnResponse( CreateWalletReceiptMessage createWalletReceiptMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    CreateWalletReceiptMessage Initializes a new instance of the CreateWalletReceiptMessage class using the parameters bellow
        /// </summary>
        public CreateWalletReceiptMessage( int currencyType, string providerType, string receiptData, ReceiptState initialState  )
            : this( new CreateWalletReceiptRequest  ( currencyType, providerType, receiptData, initialState  )   )
        {

        }

        ///<summary>
        /// Constructor    CreateWalletReceiptMessage initilaized a new instance of the CreateWalletReceiptMessage class using a request of type
        /// CreateWalletReceiptRequest
        /// </summary>
        public CreateWalletReceiptMessage( CreateWalletReceiptRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.CreateWalletReceipt API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that any reply can reach it. Sending again
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.CreateWalletReceipt API and triggers the OnResponse delegate once it gets a response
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
            // The base completes first, and the delegate runs afterwards only if it is set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The provider type and receipt data must be non-null. The integer currency type and the
        /// initial state are value types, so they have nothing to check for null and are not
        /// checked.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.providerType == null )
            {
                return false;
            }
            if ( this.request.receiptData == null )
            {
                return false;
            }
            // The provider type and receipt data are both present.
            return true;
        }
    }
}
