namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class SendAndroidPlayerPushNotificationMessage is a class that models the Gluon.SendAndroidPlayerPushNotification API from serverapi
    /// </summary>
    public class SendAndroidPlayerPushNotificationMessage : GluonMessage< SendAndroidPlayerPushNotificationRequest, SendAndroidPlayerPushNotificationResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.SendAndroidPlayerPushNotification API
        ///</summary>
        public delegate void OnResponse( SendAndroidPlayerPushNotificationMessage sendAndroidPlayerPushNotificationMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    SendAndroidPlayerPushNotificationMessage Initializes a new instance of the SendAndroidPlayerPushNotificationMessage class using the parameters bellow
        /// </summary>
        public SendAndroidPlayerPushNotificationMessage( List< string > playerIds, string message, List< string > tags, Dictionary< string, object > customData, List< DateTime > scheduledTime  )
            : this( new SendAndroidPlayerPushNotificationRequest  ( playerIds, message, tags, customData, scheduledTime  )   )
        {

        }

        ///<summary>
        /// Constructor    SendAndroidPlayerPushNotificationMessage initilaized a new instance of the SendAndroidPlayerPushNotificationMessage class using a request of type
        /// SendAndroidPlayerPushNotificationRequest
        /// </summary>
        public SendAndroidPlayerPushNotificationMessage( SendAndroidPlayerPushNotificationRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.SendAndroidPlayerPushNotification API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A later Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.SendAndroidPlayerPushNotification API and triggers the OnResponse delegate once it gets a response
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
            // The callback runs after base completion, and only when a delegate exists.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The player ids and message must be non-null. Tags, custom data and scheduled times are
        /// not checked, so null values pass. An empty id list also passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.playerIds == null )
            {
                return false;
            }
            if ( this.request.message == null )
            {
                return false;
            }
            // The ids and message are present.
            return true;
        }
    }
}
