namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class ChangeNickNameMessage is a class that models the Gluon.ChangeNickName API from serverapi
    /// </summary>
    public class ChangeNickNameMessage : GluonMessage< ChangeNickNameRequest, ChangeNickNameResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.ChangeNickName API
        ///</summary>
        public delegate void OnResponse( ChangeNickNameMessage changeNickNameMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    ChangeNickNameMessage Initializes a new instance of the ChangeNickNameMessage class using the parameters bellow
        /// </summary>
        public ChangeNickNameMessage( string currentName, string proposedName  )
            : this( new ChangeNickNameRequest  ( currentName, proposedName  )   )
        {

        }

        ///<summary>
        /// Constructor    ChangeNickNameMessage initilaized a new instance of the ChangeNickNameMessage class using a request of type
        /// ChangeNickNameRequest
        /// </summary>
        public ChangeNickNameMessage( ChangeNickNameRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.ChangeNickName API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply can reach it. Sending again
            // overwrites it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.ChangeNickName API and triggers the OnResponse delegate once it gets a response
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
            // The callback follows base completion and runs only when a delegate is set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// Both names must be non-null. Empty names, and identical current and proposed names, are
        /// not rejected here.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.currentName == null )
            {
                return false;
            }
            if ( this.request.proposedName == null )
            {
                return false;
            }
            // Both names are present.
            return true;
        }
    }
}
