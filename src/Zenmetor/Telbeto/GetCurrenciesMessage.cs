namespace zenmetor.Telbeto
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    ///<summary>
    /// Class GetCurrenciesMessage is a class that models the Gluon.GetCurrencies API from serverapi
    /// </summary>
    public class GetCurrenciesMessage : GluonMessage< GetCurrenciesRequest, GetCurrenciesResponse >
    {
        ///<summary>
        /// Delegate OnResponse is a delegate which gets triggered once Send[OnResponse, Timeout] gets a response from a request made to the Gluon.GetCurrencies API
        ///</summary>
        public delegate void OnResponse( GetCurrenciesMessage getCurrenciesMessage );

        ///<summary>
        /// Variable onResponse Stores the delegate passed in by the user of the message; it gets triggered once the request's repsones is successfully writed to this message object
        ///</summary>
        public OnResponse onResponse;

        ///<summary>
        /// Constructor    GetCurrenciesMessage Initializes a new instance of the GetCurrenciesMessage class using the parameters bellow
        /// </summary>
        public GetCurrenciesMessage(  )
            : this( new GetCurrenciesRequest  (   )   )
        {

        }

        ///<summary>
        /// Constructor    GetCurrenciesMessage initilaized a new instance of the GetCurrenciesMessage class using a request of type
        /// GetCurrenciesRequest
        /// </summary>
        public GetCurrenciesMessage( GetCurrenciesRequest req )
            : base ( req )
        {

        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetCurrencies API and triggers the OnResponse delegate once it gets a response
        /// </summary>
        public void Send( OnResponse deleg )
        {
            // The delegate is stored before sending so that the reply finds it. A repeated Send
            // replaces it, and null is allowed.
            onResponse = deleg;
            Send(  );
        }

        ///<summary>
        /// Send() sends a request to the Gluon.GetCurrencies API and triggers the OnResponse delegate once it gets a response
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
            // Base completion precedes the callback, which runs only when set.
            base.CompleteRequest();
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The request is built with no arguments, so there is no field to check and the result is
        /// always true.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            return true;
        }
    }
}
