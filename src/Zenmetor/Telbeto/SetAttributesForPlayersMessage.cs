namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class SetAttributesForPlayersMessage is a class that models the Gluon.SetAttributesForPlayers API from serverapi
    /// </summary>
    public class SetAttributesForPlayersMessage : GluonMessage< SetAttributesForPlayersRequest, SetAttributesForPlayersResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.SetAttributesForPlayers API
        ///</summary>
        public delegate void OnResponse( SetAttributesForPlayersMessage setAttributesForPlayersMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    SetAttributesForPlayersMessage Initializes a new instance of the SetAttributesForPlayersMessage class using the parameters bellow
        /// </summary>
        public SetAttributesForPlayersMessage( List< PlayerAndAttributes > playerAndAttributes  )
            : this( new SetAttributesForPlayersRequest  ( playerAndAttributes  )   )
        {

        }

        ///<summary>
        /// Constructor    SetAttributesForPlayersMessage initilaized a new instance of the SetAttributesForPlayersMessage class using a request of type
        /// SetAttributesForPlayersRequest
        /// </summary>
        public SetAttributesForPlayersMessage( SetAttributesForPlayersRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.SetAttributesForPlayers API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.SetAttributesForPlayers API and triggers the OnResponse delegate once it gets a response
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
            // The base finishes the message before the delegate reads it. A null delegate is
            // skipped.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Only a null list fails. An empty list, or null entries inside it, still pass.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.playerAndAttributes == null )
            {
                return false;
            }
            // The list is present.
            return true;
        }
    }
}
