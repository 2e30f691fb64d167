using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
   public sealed partial class GluonImpl: Gluon
   {
      /// <summary>
      /// Deprecated
      /// </summary>
      /// <returns>
      /// The android player push notification.
      /// </returns>
      /// <param name='playerIds'>
      /// Player identifiers.
      /// </param>
      /// <param name='message'>
      /// Message.
      /// </param>
      /// <param name='tags'>
      /// Tags.
      /// </param>
      /// <param name='customData'>
      /// Custom data.
      /// </param>
      /// <param name='scheduledTime'>
      /// Scheduled time.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public override SendAndroidPlayerPushNotificationMessage SendAndroidPlayerPushNotification(
         List<string> playerIds,
         string message,
         List<string> tags,
         Dictionary<string, object> customData,
         List<DateTime> scheduledTime,
         SendAndroidPlayerPushNotificationMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Any exception while building or sending is logged and turns into a null return, so
         // callers must check for null instead of catching.
         try
         {
            // Logged on every call, at warning level, before the message is even built.
            GluonClient.Instance.LogMessage("[GluonImpl] DEPRECATED - SendPlayerPushNotification() should be used instead", LogLevel.LOG_LEVEL_WARN);
            
            SendAndroidPlayerPushNotificationMessage msg = new SendAndroidPlayerPushNotificationMessage(
               playerIds,
               message,
               tags,
               customData,
               scheduledTime);
                     
            // Each of the four branches picks the Send overload matching which optionals were
            // given; a delegate alone uses the default timeout, a timeout alone gets no callback.
            if(timeoutInSeconds != null && deleg != null)
            {
               // The nullable timeout is cast only after its null check, so the cast cannot throw
               // here.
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
            
            // The message is returned after Send so the caller can hold it and read its state once
            // the response arrives.
            return msg;
         }
         catch (Exception e)
         {
            // Environment.StackTrace is the stack at this catch, which differs from the
            // exception's own trace; both go to the log.
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            
            return null;
         }
      }
      
      /// <summary>
      /// Deprecated
      /// </summary>
      /// <returns>
      /// The iOS player push notification.
      /// </returns>
      /// <param name='playerIds'>
      /// Player identifiers.
      /// </param>
      /// <param name='notification'>
      /// Notification.
      /// </param>
      /// <param name='displayNumber'>
      /// Display number.
      /// </param>
      /// <param name='soundFileName'>
      /// Sound file name.
      /// </param>
      /// <param name='tags'>
      /// Tags.
      /// </param>
      /// <param name='customData'>
      /// Custom data.
      /// </param>
      /// <param name='scheduledTime'>
      /// Scheduled time.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public override SendIOSPlayerPushNotificationMessage SendIOSPlayerPushNotification(
         List<string> playerIds,
         IOSNotification notification,
         int displayNumber,
         string soundFileName,
         List<string> tags,
         Dictionary<string, object> customData,
         List<DateTime> scheduledTime,
         SendIOSPlayerPushNotificationMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Same contract as the Android variant: failures are logged and give null.
         try
         {
            // Logged on every call, at warning level, before the message is built.
            GluonClient.Instance.LogMessage("[GluonImpl] DEPRECATED - SendPlayerPushNotification() should be used instead", LogLevel.LOG_LEVEL_WARN);
            
            SendIOSPlayerPushNotificationMessage msg = new SendIOSPlayerPushNotificationMessage(
               playerIds,
               notification,
               displayNumber,
               soundFileName,
               tags,
               customData,
               scheduledTime);
                     
            // Branches choose the Send overload by which of delegate and timeout were supplied.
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
         catch (Exception e)
         {
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            
            return null;
         }
      }

      /// <summary>
      /// Sends the player push notification.
      /// </summary>
      /// <returns>
      /// The player push notification message.
      /// </returns>
      /// <param name='playerIds'>
      /// Player identifiers.
      /// </param>
      /// <param name='message'>
      /// Message.
      /// </param>
      /// <param name='localizedViewButtonKey'>
      /// Localized view button key.
      /// </param>
      /// <param name='localizedMessageKey'>
      /// Localized message key.
      /// </param>
      /// <param name='localizedMessageKeyArgs'>
      /// Localized message key arguments for %1$s etc.
      /// </param>
      /// <param name='launchImage'>
      /// Launch image.
      /// </param>
      /// <param name='displayNumber'>
      /// Display number.
      /// </param>
      /// <param name='soundFileName'>
      /// Sound file name.
      /// </param>
      /// <param name='tags'>
      /// Tags.
      /// </param>
      /// <param name='customData'>
      /// Custom data.
      /// </param>
      /// <param name='scheduledTime'>
      /// Scheduled time.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public override SendPlayerPushNotificationMessage SendPlayerPushNotification(
         List<string> playerIds,
         string message,
         string localizedViewButtonKey,
         string localizedMessageKey,
         string[] localizedMessageKeyArgs,
         string launchImage,
         int displayNumber,
         string soundFileName,
         List<string> tags,
         Dictionary<string, string> customData,
         List<DateTime> scheduledTime,
         SendPlayerPushNotificationMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Unlike the shorter overload below, this one catches failures and returns null.
         try
         {
            // Custom data here is string to string, unlike the deprecated variants, which take
            // string to object.
            SendPlayerPushNotificationMessage msg = new SendPlayerPushNotificationMessage(
               playerIds,
               message,
               localizedViewButtonKey,
               localizedMessageKey,
               localizedMessageKeyArgs,
               launchImage,
               displayNumber,
               soundFileName,
               tags,
               customData,
               scheduledTime);
            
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
         catch (Exception e)
         {
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            
            return null;
         }
      }

      /// <summary>
      /// Sends the player push notification that will pop an alert in iOS.
      /// </summary>
      /// <returns>
      /// The player push notification message.
      /// </returns>
      /// <param name='playerIds'>
      /// Player identifiers.
      /// </param>
      /// <param name='message'>
      /// Message.
      /// </param>
      /// <param name='tags'>
      /// Tags.
      /// </param>
      /// <param name='customData'>
      /// Custom data.
      /// </param>
      /// <param name='scheduledTime'>
      /// Scheduled time.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public override SendPlayerPushNotificationMessage SendPlayerPushNotification(
         List<string> playerIds,
         string message,
         List<string> tags,
         Dictionary<string, string> customData,
         List<DateTime> scheduledTime,
         SendPlayerPushNotificationMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // There is no try block here, so an exception from the constructor or from Send reaches
         // the caller instead of giving null.
         SendPlayerPushNotificationMessage msg = new SendPlayerPushNotificationMessage(
               playerIds,
               message,
               tags,
               customData,
               scheduledTime);
         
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
      /// Sets the attributes for players.
      /// </summary>
      /// <returns>
      /// The attributes for players message.
      /// </returns>
      /// <param name='playerAndAttributes'>
      /// Player and attributes.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public override SetAttributesForPlayersMessage SetAttributesForPlayers(
         List<PlayerAndAttributes> playerAndAttributes,
         SetAttributesForPlayersMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Exceptions are logged and give null rather than propagating.
         try
         {
            // The whole list goes out as one message, not one per player.
            SetAttributesForPlayersMessage msg = 
               new SetAttributesForPlayersMessage(playerAndAttributes);
            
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
         catch (Exception e)
         {
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            
            return null;
         }
      }

      /// <summary>
      /// Sets the attributes.
      /// </summary>
      /// <returns>
      /// The attributes message.
      /// </returns>
      /// <param name='playerId'>
      /// Player identifier.
      /// </param>
      /// <param name='attributes'>
      /// Attributes.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public override SetAttributesMessage SetAttributes(
         string playerId,
         List<PlayerAttribute> attributes,
         SetAttributesMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Exceptions are logged and give null rather than propagating.
         try
         {
            SetAttributesMessage msg = 
               new SetAttributesMessage(playerId, attributes);
            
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
         catch (Exception e)
         {
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            
            return null;
         }
      }
      
      /// <summary>
      /// Sets the amounts for virtual currencies for the current user.
      /// </summary>
      /// <returns>
      /// The version of a SetCurrencies message.
      /// </returns>
      /// <param name='currencies'>
      /// Currencies.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds (may be null).
      /// </param>
      public override SetCurrenciesMessage SetCurrencies(
         List<Currency> currencies, 
         SetCurrenciesMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Exceptions are logged and give null rather than propagating.
         try
         {
            // The list goes out as given; empty or duplicate entries are not checked here.
            SetCurrenciesMessage msg = new SetCurrenciesMessage(currencies);
            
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
         catch(Exception e)
         {
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            return null;
         }
      }

      /// <summary>
      /// Validates the in app purchase.
      /// </summary>
      /// <returns>
      /// The in app purchase message.
      /// </returns>
      /// <param name='receipt'>
      /// Receipt.
      /// </param>
      /// <param name='deleg'>
      /// Deleg.
      /// </param>
      /// <param name='timeoutInSeconds'>
      /// Timeout in seconds.
      /// </param>
      public override ValidateInAppPurchaseMessage ValidateInAppPurchase(
         string receipt,
         ValidateInAppPurchaseMessage.OnResponse deleg = null,
         float? timeoutInSeconds = null)
      {
         // Exceptions are logged and give null rather than propagating.
         try
         {
            // The receipt string is passed on unchanged.
            ValidateInAppPurchaseMessage msg = new ValidateInAppPurchaseMessage(receipt);
            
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
         catch (Exception e)
         {
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            return null;
         }
      }
      
      /// <summary>
      /// Shared handler for every notification type subscribed in RegisterNotifications; it
      /// dispatches on the runtime type.
      /// </summary>
      private void OnNotification(object o)
      {
         try
         {
            // o.ToString() throws on a null notification; the catch below only logs it.
            GluonClient.Instance.LogMessage("[GluonImpl] Received " + o.ToString (), LogLevel.LOG_LEVEL_INFO);
            
            // The checks are separate ifs, not else-ifs, so an object matching several types
            // reaches every matching handler, in this order.
            if(o is CustomGameServerNotification &&
               onCustomGameServer != null)
            {
               // Notifications with no handler attached are dropped with no error.
               onCustomGameServer.Invoke((CustomGameServerNotification)o);
            }
            
            if(o is ReceivePrivateMessageNotification &&
               onReceivePrivateMessage != null)
            {
               onReceivePrivateMessage.Invoke((ReceivePrivateMessageNotification)o);
            }
            
            if(o is ReceiveRoomMessageNotification &&
               onReceiveRoomMessage != null)
            {
               onReceiveRoomMessage.Invoke((ReceiveRoomMessageNotification)o);
            }
            
            if(o is GroupAttributesModifiedNotification &&
               onGroupAttributesModified != null)
            {
               onGroupAttributesModified.Invoke((GroupAttributesModifiedNotification)o);
            }
            
            if(o is GroupInviteNotification &&
               onGroupInvite != null)
            {
               onGroupInvite.Invoke((GroupInviteNotification)o);
            }
            
            if(o is GroupMembershipModifiedNotification &&
               onGroupMembershipModified != null)
            {
               onGroupMembershipModified.Invoke((GroupMembershipModifiedNotification)o);
            }
            
            if(o is GroupStateModifiedNotification &&
               onGroupStateModified != null)
            {
               onGroupStateModified.Invoke((GroupStateModifiedNotification)o);
            }
            
            if(o is MailMessageNotification &&
               onMailMessage != null)
            {
               onMailMessage.Invoke((MailMessageNotification)o);
            }
         }
         catch (Exception e)
         {
            // An exception thrown by one game handler is caught here, so handlers later in the
            // list are skipped for that notification.
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);	
         }
      }
      
      /// <summary>
      /// Each type listed here needs a matching branch in OnNotification, or it is logged and then
      /// ignored.
      /// </summary>
      private void RegisterNotifications()
      {
         try
         {
            // A new delegate is made per subscription; calling this method twice subscribes each
            // type again, unless SubscribeToMessage filters duplicates.
            GluonClient.Instance.SubscribeToMessage(typeof(CustomGameServerNotification),
                             new GluonClient.OnMessageDelegate(OnNotification));
            GluonClient.Instance.SubscribeToMessage(typeof(ReceivePrivateMessageNotification),
                             new GluonClient.OnMessageDelegate(OnNotification));
            GluonClient.Instance.SubscribeToMessage(typeof(ReceiveRoomMessageNotification),
                             new GluonClient.OnMessageDelegate(OnNotification));
            GluonClient.Instance.SubscribeToMessage(typeof(GroupAttributesModifiedNotification),
                             new GluonClient.OnMessageDelegate(OnNotification));
            GluonClient.Instance.SubscribeToMessage(typeof(GroupInviteNotification),
                             new GluonClient.OnMessageDelegate(OnNotification));
            GluonClient.Instance.SubscribeToMessage(typeof(GroupMembershipModifiedNotification),
                             new GluonClient.OnMessageDelegate(OnNotification));
            GluonClient.Instance.SubscribeToMessage(typeof(GroupStateModifiedNotification),
                             new GluonClient.OnMessageDelegate(OnNotification));
            GluonClient.Instance.SubscribeToMessage(typeof(MailMessageNotification),
                             new GluonClient.OnMessageDelegate(OnNotification));
         }
         catch (Exception e)
         {
            GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
         }
      }

   }
}
