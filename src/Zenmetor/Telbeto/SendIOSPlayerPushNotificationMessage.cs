namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class SendIOSPlayerPushNotificationMessage is a class that models the Gluon.SendIOSPlayerPushNotification API from serverapi
    /// </summary>
    public class SendIOSPlayerPushNotificationMessage : GluonMessage< SendIOSPlayerPushNotificationRequest, SendIOSPlayerPushNotificationResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.SendIOSPlayerPushNotification API
        ///</summary>
        public delegate void OnResponse( SendIOSPlayerPushNotificationMessage sendIOSPlayerPushNotificationMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    SendIOSPlayerPushNotificationMessage Initializes a new instance of the SendIOSPlayerPushNotificationMessage class using the parameters bellow
        /// </summary>
        public SendIOSPlayerPushNotificationMessage( List< string > playerIds, IOSNotification notification, Int32 displayNumber, string soundFileName, List< string > tags, Dictionary< string, object > customData, List< DateTime > scheduledTime  )
            : this( new SendIOSPlayerPushNotificationRequest  ( playerIds, notification, displayNumber, soundFileName, tags, customData, scheduledTime  )   )
        {

        }

        ///<summary>
        /// Constructor    SendIOSPlayerPushNotificationMessage initilaized a new instance of the SendIOSPlayerPushNotificationMessage class using a request of type
        /// SendIOSPlayerPushNotificationRequest
        /// </summary>
        public SendIOSPlayerPushNotificationMessage( SendIOSPlayerPushNotificationRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.SendIOSPlayerPushNotification API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.SendIOSPlayerPushNotification API and triggers the OnResponse delegate once it gets a response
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
            // The base completes first, and the delegate runs afterwards only if it is set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Only the player id list is required. The notification, sound file, tags, custom data and
        /// scheduled times may be null, and an empty id list passes.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.playerIds == null )
            {
                return false;
            }
            // The player id list is present.
            return true;
        }
    }
}
