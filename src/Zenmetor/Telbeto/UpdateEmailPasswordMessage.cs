/*
 * Sends an email and password update built from an email, old and new passwords and a game id. It
 * reports back through an optional callback after the base class completes the message.
 */
namespace zenmetor.Telbeto
{
    using System;

    /// <summary>
    /// Wraps UpdateEmailPasswordRequest (in UpdateEmailPasswordMessage.cs) as the other messages of this folder do.
    /// </summary>
    public class UpdateEmailPasswordMessage : GluonMessage< UpdateEmailPasswordRequest, UpdateEmailPasswordResponse >
    {
        public delegate void OnResponse( UpdateEmailPasswordMessage updateEmailPasswordMessage );

        public OnResponse onResponse;

        public UpdateEmailPasswordMessage( string email, string oldPassword, string newPassword, string gameId )
            : this( new UpdateEmailPasswordRequest( email, oldPassword, newPassword, gameId ) )
        {
        }

        public UpdateEmailPasswordMessage( UpdateEmailPasswordRequest req )
            : base ( req )
        {
        }

        public void Send( OnResponse deleg )
        {
            // The callback is kept on the message before sending, so a second Send with another
            // delegate replaces the first.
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
            // Runs only when a delegate is set, and only after base completion.
            if ( this.onResponse != null ){ this.onResponse(  this  ); }
        }

        /// <summary>
        /// The email, old password and game id on the built request are checked against null. The
        /// new password is not checked, so a null one passes this step.
        /// </summary>
        override protected  bool  ValidateRequest(  )
        {
            if ( this.request.email == null )
            {
                return false;
            }
            if ( this.request.oldPassword == null )
            {
                return false;
            }
            if ( this.request.gameId == null )
            {
                return false;
            }
            return true;
        }
    }
}
