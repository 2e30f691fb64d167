/*
 * Sends a purchase receipt to be checked and delivers the completed message to an optional
 * callback. The callback can then read the response's validity flag, product id and player info.
 */
namespace zenmetor.Telbeto
{
    using System;

    /// <summary>
    /// Wraps ValidateInAppPurchaseRequest (in ValidateInAppPurchaseMessage.cs) as the other messages of this folder do.
    /// </summary>
    public class ValidateInAppPurchaseMessage : GluonMessage< ValidateInAppPurchaseRequest, ValidateInAppPurchaseResponse >
    {
        public delegate void OnResponse( ValidateInAppPurchaseMessage validateInAppPurchaseMessage );

        public OnResponse onResponse;

        public ValidateInAppPurchaseMessage( string receipt )
            : this( new ValidateInAppPurchaseRequest( receipt ) )
        {
        }

        public ValidateInAppPurchaseMessage( ValidateInAppPurchaseRequest req )
            : base ( req )
        {
        }

        public void Send( OnResponse deleg )
        {
            onResponse = deleg;
            Send(  );
        }

        public void Send( OnResponse deleg, Single timeout )
        {
            // The delegate is set first, then the timeout is passed as given to the base Send.
            onResponse = deleg;
            Send( timeout );
        }

        override protected  void  CompleteRequest(  )
        {
            base.CompleteRequest();
            // Runs after base completion, so the callback sees the response fields. With no
            // delegate, nothing is called.
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Only a null receipt fails. An empty receipt string passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.receipt == null )
            {
                return false;
            }
            return true;
        }
    }
}
