global using TelbetoInternal = zenmetor.Telbeto.Internal.GluonInternal;
using System;

namespace zenmetor.Telbeto.Internal
{
   /// <summary>
   /// Static entry points for session, login and account messages; unlike GluonImpl, none of these
   /// catch exceptions, so failures reach the caller.
   /// </summary>
   public static class GluonInternal
   {
      /// <summary>
      /// Gets the current universal coordinated time. All communication with the 
      /// server uses UTC time.
      /// </summary>
      /// <returns>
      /// The current UTC time.
      /// </returns>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static GetCurrentUTCTimeMessage GetCurrentUTCTime(
         GetCurrentUTCTimeMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Nothing is passed in; the request carries no arguments.
         GetCurrentUTCTimeMessage msg = new GetCurrentUTCTimeMessage();
         
         // Chooses the Send overload by which of delegate and timeout were given; a delegate alone
         // uses the message's default timeout.
         if(timeoutInSeconds != null && deleg != null)
            {
               // The timeout is cast only after its null check.
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         // The message is returned at once; its result is filled in later, when the response
         // completes.
         return msg;
      }

      /// <summary>
      /// Gets the public key.
      /// </summary>
      /// <returns>
      /// The public key.
      /// </returns>
      /// <param name='clientSdkVersion'>
      /// Client sdk version.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static GetPublicKeyMessage GetPublicKey(string clientSdkVersion, 
         GetPublicKeyMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // The client SDK version is passed unchanged.
         GetPublicKeyMessage msg = new GetPublicKeyMessage(clientSdkVersion);
         
         // Same overload choice as in GetCurrentUTCTime.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }

      /// <summary>
      /// Builds a new-session message from the SDK version and s and sends it; s is passed
      /// unchanged.
      /// </summary>
      public static NewSessionMessage NewSession(string clientSdkVersion, string s,
         NewSessionMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         NewSessionMessage msg = new NewSessionMessage(clientSdkVersion, s);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Associates an email password with an additional player.
      /// </summary>
      /// <returns>
      /// The email to additional player message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='email'>
      /// Email.
      /// </param>
      /// <param name='password'>
      /// Password.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='platform'>
      /// Platform.
      /// </param>
      /// <param name='store'>
      /// Store.
      /// </param>
      /// <param name='deleg'>
      /// Delegate.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static AssociateEmailToAdditionalPlayerMessage AssociateEmailToAdditionalPlayer(string loginId, string email, string password, string gameId, PlatformType platform, string store,
         AssociateEmailToAdditionalPlayerMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Arguments go to the constructor in the same order as this method's parameters.
         AssociateEmailToAdditionalPlayerMessage msg = new AssociateEmailToAdditionalPlayerMessage(loginId, email, password, gameId, platform, store);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Associates the facebook to additional player.
      /// </summary>
      /// <returns>
      /// The facebook to additional player message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='accessToken'>
      /// Access token.
      /// </param>
      /// <param name='clientId'>
      /// Client identifier.
      /// </param>
      /// <param name='clientSecret'>
      /// Client secret.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='platform'>
      /// Platform.
      /// </param>
      /// <param name='store'>
      /// Store.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static AssociateFacebookToAdditionalPlayerMessage AssociateFacebookToAdditionalPlayer(string loginId, string accessToken, string clientId, string clientSecret, string gameId, PlatformType platform, string store,
         AssociateFacebookToAdditionalPlayerMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // The client secret is put into the request as given, next to the access token.
         AssociateFacebookToAdditionalPlayerMessage msg = new AssociateFacebookToAdditionalPlayerMessage(loginId, accessToken, clientId, clientSecret, gameId, platform, store);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Authenticates the email player.
      /// </summary>
      /// <returns>
      /// The email player message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='email'>
      /// Email.
      /// </param>
      /// <param name='password'>
      /// Password.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='platform'>
      /// Platform.
      /// </param>
      /// <param name='store'>
      /// Store.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static AuthenticateEmailPlayerMessage AuthenticateEmailPlayer(string loginId, string email, string password, 
                                                                           string gameId, 
                                                                           PlatformType platform,
                                                                           string store,
         AuthenticateEmailPlayerMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Password is passed as given; this method does no hashing.
         AuthenticateEmailPlayerMessage msg = new AuthenticateEmailPlayerMessage(
            loginId,
            email,
            password,
            gameId,
            platform,
            store);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Authenticates the facebook player.
      /// </summary>
      /// <returns>
      /// The facebook player message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='accessToken'>
      /// Access token.
      /// </param>
      /// <param name='clientId'>
      /// Client identifier.
      /// </param>
      /// <param name='clientSecret'>
      /// Client secret.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='platform'>
      /// Platform.
      /// </param>
      /// <param name='store'>
      /// Store.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static AuthenticateFacebookPlayerMessage AuthenticateFacebookPlayer(string loginId,
                                                                                 string accessToken,
                                                                                 string clientId,
                                                                                 string clientSecret,
                                                                                 string gameId,
                                                                                 PlatformType platform,
                                                                                 string store,
         AuthenticateFacebookPlayerMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Arguments pass through in parameter order.
         AuthenticateFacebookPlayerMessage msg = new AuthenticateFacebookPlayerMessage(
            loginId,
            accessToken,
            clientId,
            clientSecret,
            gameId,
            platform,
            store);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Authenticates the player.
      /// </summary>
      /// <returns>
      /// The player message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='password'>
      /// Password.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='platform'>
      /// Platform.
      /// </param>
      /// <param name='store'>
      /// Store.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static AuthenticatePlayerMessage AuthenticatePlayer(string loginId, string password, string gameId, PlatformType platform, string store,
         AuthenticatePlayerMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Same login, password, game, platform and store fields as CreatePlayer.
         AuthenticatePlayerMessage msg = new AuthenticatePlayerMessage(loginId, password, gameId, platform, store);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Authenticates the session.
      /// </summary>
      /// <returns>
      /// The session message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='sessionId'>
      /// Session identifier.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static AuthenticateSessionMessage AuthenticateSession(string loginId, string sessionId, string gameId,
         AuthenticateSessionMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Takes an existing session id instead of credentials; no platform or store is sent.
         AuthenticateSessionMessage msg = new AuthenticateSessionMessage(loginId, sessionId, gameId);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Changes the name of the nick.
      /// </summary>
      /// <returns>
      /// The nick name message.
      /// </returns>
      /// <param name='currentName'>
      /// Current name.
      /// </param>
      /// <param name='proposedName'>
      /// Proposed name.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static ChangeNickNameMessage ChangeNickName(string currentName, string proposedName,
         ChangeNickNameMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Both the current and the proposed name are sent.
         ChangeNickNameMessage msg = new ChangeNickNameMessage(currentName, proposedName);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }

      /// <summary>
      /// Creates the player.
      /// </summary>
      /// <returns>
      /// The player message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='password'>
      /// Password.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='platform'>
      /// Platform.
      /// </param>
      /// <param name='store'>
      /// Store.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static CreatePlayerMessage CreatePlayer(string loginId, string password, string gameId, PlatformType platform, string store,
         CreatePlayerMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Takes the same arguments as AuthenticatePlayer, in the same order.
         CreatePlayerMessage msg = new CreatePlayerMessage(loginId, password, gameId, platform, store);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Forgots the email password.
      /// </summary>
      /// <returns>
      /// The email password message.
      /// </returns>
      /// <param name='email'>
      /// Email.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static ForgotEmailPasswordMessage ForgotEmailPassword(string email, string gameId,
         ForgotEmailPasswordMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Only the email and game id are sent; no login id.
         ForgotEmailPasswordMessage msg = new ForgotEmailPasswordMessage(email, gameId);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Registers an email player.
      /// </summary>
      /// <returns>
      /// The email player message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='email'>
      /// Email.
      /// </param>
      /// <param name='password'>
      /// Password.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static RegisterEmailPlayerMessage RegisterEmailPlayer(string loginId, string email, string password, string gameId,
         RegisterEmailPlayerMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Unlike the authenticate calls, no platform or store is sent.
         RegisterEmailPlayerMessage msg = new RegisterEmailPlayerMessage(loginId, email, password, gameId);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Registers a facebook player.
      /// </summary>
      /// <returns>
      /// The facebook player message.
      /// </returns>
      /// <param name='loginId'>
      /// Login identifier.
      /// </param>
      /// <param name='accessToken'>
      /// Access token.
      /// </param>
      /// <param name='clientId'>
      /// Client identifier.
      /// </param>
      /// <param name='clientSecret'>
      /// Client secret.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static RegisterFacebookPlayerMessage RegisterFacebookPlayer(string loginId, string accessToken,
                                                                         string clientId, string clientSecret, 
                                                                         string gameId,
         RegisterFacebookPlayerMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // No platform or store argument, as with RegisterEmailPlayer.
         RegisterFacebookPlayerMessage msg = new RegisterFacebookPlayerMessage(loginId, accessToken,
                                                  clientId, clientSecret, gameId);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
      
      /// <summary>
      /// Updates the email password.
      /// </summary>
      /// <returns>
      /// The email password message.
      /// </returns>
      /// <param name='email'>
      /// Email.
      /// </param>
      /// <param name='oldPassword'>
      /// Old password.
      /// </param>
      /// <param name='newPassword'>
      /// New password.
      /// </param>
      /// <param name='gameId'>
      /// Game identifier.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public static UpdateEmailPasswordMessage UpdateEmailPassword(string email, string oldPassword, string newPassword, string gameId,
         UpdateEmailPasswordMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Old and new passwords are both sent as given.
         UpdateEmailPasswordMessage msg = new UpdateEmailPasswordMessage(email, oldPassword, newPassword, gameId);
         
         // Same overload choice as the other senders.
         if(timeoutInSeconds != null && deleg != null)
            {
               msg.Send(deleg, (float)timeoutInSeconds);
            }
            else if(timeoutInSeconds != null)
            {
               msg.Send((float)timeoutInSeconds);
            }
            else if(deleg != null)
            {
               msg.Send(deleg);
            }
            else
            {
               msg.Send();
            }
         
         return msg;
      }
   }
}
