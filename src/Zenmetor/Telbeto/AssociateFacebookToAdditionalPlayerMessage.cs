namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class AssociateFacebookToAdditionalPlayerMessage is a class that models the Gluon.AssociateFacebookToAdditionalPlayer API from serverapi
    /// </summary>
    public class AssociateFacebookToAdditionalPlayerMessage : GluonMessage< AssociateFacebookToAdditionalPlayerRequest, AssociateFacebookToAdditionalPlayerResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.AssociateFacebookToAdditionalPlayer API
        ///</summary>
        public delegate void OnResponse( AssociateFacebookToAdditionalPlayerMessage associateFacebookToAdditionalPlayerMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    AssociateFacebookToAdditionalPlayerMessage Initializes a new instance of the AssociateFacebookToAdditionalPlayerMessage class using the parameters bellow
        /// </summary>
        public AssociateFacebookToAdditionalPlayerMessage( string loginId, string accessToken, string clientId, string clientSecret, string gameId, PlatformType platform, string store  )
            : this( new AssociateFacebookToAdditionalPlayerRequest  ( loginId, accessToken, clientId, clientSecret, gameId, platform, store  )   )
        {

        }

        ///<summary>
        /// Constructor    AssociateFacebookToAdditionalPlayerMessage initilaized a new instance of the AssociateFacebookToAdditionalPlayerMessage class using a request of type
        /// AssociateFacebookToAdditionalPlayerRequest
        /// </summary>
        public AssociateFacebookToAdditionalPlayerMessage( AssociateFacebookToAdditionalPlayerRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.AssociateFacebookToAdditionalPlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that a reply, however quickly it arrives,
            // finds it in place. Sending again replaces any earlier delegate, and a null one is
            // allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.AssociateFacebookToAdditionalPlayer API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg, Single timeout )
        {
            // The same order applies here: the delegate is stored first, and the timeout is then
            // handed on unchanged.
            onResponse = deleg;
            Send( timeout );
        }

        ///<summary>
        /// Function CompleteRequest is called once we get a response back from a request; this writes to reuqest's response to
        /// this current message, and also triggers the delegate 'onResponse' which was passed in by the user of this object
        /// </summary>
        override protected  void  CompleteRequest(  )
        {
            // The base runs first, so the callback sees the message already completed. With no
            // delegate set, completion ends without any callback.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// This returns false on the first missing field. Only null is rejected, so empty strings
        /// pass. Platform and store are not checked at all.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.loginId == null )
            {
                return false;
            }
            if ( this.request.accessToken == null )
            {
                return false;
            }
            if ( this.request.clientId == null )
            {
                return false;
            }
            if ( this.request.clientSecret == null )
            {
                return false;
            }
            if ( this.request.gameId == null )
            {
                return false;
            }
            // All five strings (login, token, client id, client secret, game id) are present.
            return true;
        }
    }
}
