/*
 * Sends a SetAttributes request for one player id and a list of attributes. Once the base class
 * completes the message, it is handed to an optional callback.
 */
namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Wraps SetAttributesRequest (in SetAttributesMessage.cs) as the other messages of this folder do.
    /// </summary>
    public class SetAttributesMessage : GluonMessage< SetAttributesRequest, SetAttributesResponse >
    {
        public delegate void OnResponse( SetAttributesMessage setAttributesMessage );

        public OnResponse onResponse;

        public SetAttributesMessage( string playerId, List<PlayerAttribute> attributes )
            : this( new SetAttributesRequest( playerId, attributes ) )
        {
        }

        public SetAttributesMessage( SetAttributesRequest req )
            : base ( req )
        {
        }

        public void Send( OnResponse deleg )
        {
            // The delegate is kept on the message before sending, so the reply can reach it.
            // Calling Send again replaces it.
            onResponse = deleg;
            Send(  );
        }

        public void Send( OnResponse deleg, Single timeout )
        {
            onResponse = deleg;
            Send( timeout );
        }

        override protected  void  CompleteRequest(  )
        {
            base.CompleteRequest();
            // The base completes first, so the callback sees the filled-in response. When no
            // delegate is set, the call is skipped.
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The player id and the attribute list must both be non-null. An empty id string or an
        /// empty list still passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.playerId == null )
            {
                return false;
            }
            if ( this.request.attributes == null )
            {
                return false;
            }
            return true;
        }
    }
}
