namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class SendPlayerPushNotificationMessage is a class that models the Gluon.SendPlayerPushNotification API from serverapi
    /// </summary>
    public class SendPlayerPushNotificationMessage : GluonMessage< SendPlayerPushNotificationRequest, SendPlayerPushNotificationResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.SendPlayerPushNotification API
        ///</summary>
        public delegate void OnResponse( SendPlayerPushNotificationMessage sendPlayerPushNotificationMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    SendPlayerPushNotificationMessage Initializes a new instance of the SendPlayerPushNotificationMessage class using the parameters bellow
        /// </summary>
        public SendPlayerPushNotificationMessage( List< string > playerIds, string message, List< string > tags, Dictionary< string, string > customData, List< DateTime > scheduledTime  )
            : this( new SendPlayerPushNotificationRequest  ( playerIds, message, tags, customData, scheduledTime  )   )
        {

        }

        /// <summary>
        /// This is the longer form, with localization keys, launch image, display number and sound.
        /// Validation still checks only the player ids and message, so every extra argument may be
        /// null.
        /// </summary>
        public SendPlayerPushNotificationMessage( List< string > playerIds, string message, string localizedViewButtonKey, string localizedMessageKey, String[] localizedMessageKeyArgs, string launchImage, Int32 displayNumber, string soundFileName, List< string > tags, Dictionary< string, string > customData, List< DateTime > scheduledTime  )
            : this( new SendPlayerPushNotificationRequest  ( playerIds, message, localizedViewButtonKey, localizedMessageKey, localizedMessageKeyArgs, launchImage, displayNumber, soundFileName, tags, customData, scheduledTime  )   )
        {

        }

        ///<summary>
        /// Constructor    SendPlayerPushNotificationMessage initilaized a new instance of the SendPlayerPushNotificationMessage class using a request of type
        /// SendPlayerPushNotificationRequest
        /// </summary>
        public SendPlayerPushNotificationMessage( SendPlayerPushNotificationRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.SendPlayerPushNotification API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A repeated Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.SendPlayerPushNotification API and triggers the OnResponse delegate once it gets a response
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
            // Base completion precedes the callback, which is skipped when no delegate is set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The player ids and message must be non-null, whichever constructor built the request.
        /// Empty values pass.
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
