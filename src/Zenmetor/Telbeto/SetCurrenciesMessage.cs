/*
 * Wraps a currency-list request so it can be sent with an optional callback and timeout. The
 * callback fires after the base class completes the message.
 */
namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Wraps SetCurrenciesRequest (in SetCurrenciesMessage.cs) as the other messages of this folder do.
    /// </summary>
    public class SetCurrenciesMessage : GluonMessage< SetCurrenciesRequest, SetCurrenciesResponse >
    {
        public delegate void OnResponse( SetCurrenciesMessage setCurrenciesMessage );

        public OnResponse onResponse;

        public SetCurrenciesMessage( List<Currency> currencies )
            : this( new SetCurrenciesRequest( currencies ) )
        {
        }

        public SetCurrenciesMessage( SetCurrenciesRequest req )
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
            // After the delegate is kept, the timeout goes to the base Send unchanged.
            onResponse = deleg;
            Send( timeout );
        }

        override protected  void  CompleteRequest(  )
        {
            base.CompleteRequest();
            // Base completion comes first, so the callback reads the completed message. A null
            // delegate is skipped.
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Only a null currency list fails. An empty list passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.currencies == null )
            {
                return false;
            }
            return true;
        }
    }
}
