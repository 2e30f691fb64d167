namespace zenmetor.Telbeto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class RegisterPushNotificationTokenMessage is a class that models the Gluon.RegisterPushNotificationToken API from serverapi
    /// </summary>
    public class RegisterPushNotificationTokenMessage : GluonMessage< RegisterPushNotificationTokenRequest, RegisterPushNotificationTokenResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.RegisterPushNotificationToken API
        ///</summary>
        public delegate void OnResponse( RegisterPushNotificationTokenMessage registerPushNotificationTokenMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    RegisterPushNotificationTokenMessage Initializes a new instance of the RegisterPushNotificationTokenMessage class using the parameters bellow
        /// </summary>
        public RegisterPushNotificationTokenMessage( string deviceUDID, string pushNotificationDeviceToken, List< string > tags  )
            : this( new RegisterPushNotificationTokenRequest  ( deviceUDID, pushNotificationDeviceToken, tags  )   )
        {

        }

        ///<summary>
        /// Constructor    RegisterPushNotificationTokenMessage initilaized a new instance of the RegisterPushNotificationTokenMessage class using a request of type
        /// RegisterPushNotificationTokenRequest
        /// </summary>
        public RegisterPushNotificationTokenMessage( RegisterPushNotificationTokenRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.RegisterPushNotificationToken API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A repeated Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.RegisterPushNotificationToken API and triggers the OnResponse delegate once it gets a response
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
            // Base completion comes before the callback, which runs only when set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The device id and token must be non-null. The tags list is not checked, so null tags
        /// pass.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.deviceUDID == null )
            {
                return false;
            }
            if ( this.request.pushNotificationDeviceToken == null )
            {
                return false;
            }
            // The device id and token are present.
            return true;
        }
    }
}
