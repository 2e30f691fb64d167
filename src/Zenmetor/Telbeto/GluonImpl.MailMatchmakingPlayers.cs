/*
 * Turns each request call into a typed message object: the arguments go to the message's
 * constructor, the message is sent through one of four Send overloads, and the message is returned
 * to the caller. The overload depends on whether a response delegate and a timeout were supplied.
 * Most methods wrap construction and sending in a try block. On failure they log the exception and
 * the current stack trace through GluonClient.Instance and return null. The overloads of
 * GetInboxStatus, GetMail and GetSentMailMessages without tags, and SendMail without an expiry
 * date, have no try block, so their exceptions reach the caller. Only two pieces of instance state
 * are touched: the onMailMessage delegate, changed by the add and remove callback methods, and the
 * usedNewRegisterPushNotification flag, read and reset by RegisterPushNotificationToken.
 */
using System;
using System.Collections.Generic;


namespace zenmetor.Telbeto
{
    public sealed partial class GluonImpl : Gluon
    {
        /// <summary>
        /// Wraps the entry list in a SetLeaderboardEntriesMessage and sends it. The four-way branch
        /// passes only the arguments that were actually given. For example, deleg set and
        /// timeoutInSeconds 2.5 calls Send(deleg, 2.5f), deleg null with timeout 2.5 calls
        /// Send(2.5f), and both null calls Send(). The (float) cast on the nullable is reached only
        /// after its null check, so it never unwraps an empty value.
        /// </summary>
        public override SetLeaderboardEntriesMessage SetLeaderboardEntries(List<LeaderboardEntry> entries,
                                                                           SetLeaderboardEntriesMessage.OnResponse deleg,
                                                                           float? timeoutInSeconds)
        {
            // The try covers both the constructor and Send, so a throw from either is caught below
            // and never reaches the caller.
            try
            {
                // Create the message
                SetLeaderboardEntriesMessage message = new SetLeaderboardEntriesMessage(entries);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Environment.StackTrace is captured here in the catch, so the log gets the stack
                // of this handler as well as the exception's own details.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null is the only failure signal this method gives back, so callers must check
                // for it before touching the returned message.
                return null;
            }
        }
        /// <summary>
        /// Passes two leaderboard names, a list of source owner ids and one target owner id
        /// unchanged to the message constructor. Nothing here checks that the list is non-empty or
        /// that any string is non-null.
        /// </summary>
        public override SetLeaderboardEntryAsAccumulationMessage SetLeaderboardEntryAsAccumulation(string sourceLeaderboardName,
                                                                                                   List<string> sourceOwnerIds,
                                                                                                   string targetLeaderboardName,
                                                                                                   string targetOwnerId,
                                                                                                   SetLeaderboardEntryAsAccumulationMessage.OnResponse deleg,
                                                                                                   float? timeoutInSeconds)
        {
            // If the constructor throws, deleg is never handed to Send, so no response handler is
            // attached for this request.
            try
            {
                // Create the message
                SetLeaderboardEntryAsAccumulationMessage message = new SetLeaderboardEntryAsAccumulationMessage(sourceLeaderboardName, sourceOwnerIds,
                                                                                                                targetLeaderboardName, targetOwnerId);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs instead of rethrowing, so a failed accumulation request is visible only in
                // the error log and in the null return.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null rather than a partly built message, so no half-initialized request
                // escapes this method.
                return null;
            }
        }
        /// <summary>
        /// Single-entry counterpart of SetLeaderboardEntries: the one entry goes straight to the
        /// constructor, and the same deleg/timeout dispatch applies.
        /// </summary>
        public override SetLeaderboardEntryMessage SetLeaderboardEntry(LeaderboardEntry entry,
                                                                       SetLeaderboardEntryMessage.OnResponse deleg,
                                                                       float? timeoutInSeconds)
        {
            // Construction and dispatch share this try, so an exception thrown inside any of the
            // four Send calls is handled the same way as a constructor failure.
            try
            {
                // Create the message
                SetLeaderboardEntryMessage message = new SetLeaderboardEntryMessage(entry);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Reports through the shared GluonClient singleton, so this method relies on
                // GluonClient.Instance being available when an error occurs.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // A null return here means neither the entry message nor any response handler
                // reached the caller.
                return null;
            }
        }

        /// <summary>
        /// Builds a DeleteMailMessage from a single mail id and sends it. Whether the response
        /// arrives through deleg, and whether a timeout applies, depends only on which of the two
        /// optional arguments are non-null.
        /// </summary>
        public override DeleteMailMessage DeleteMail(string id,
                                                          DeleteMailMessage.OnResponse deleg,
                                                          float? timeoutInSeconds)
        {
            // An invalid id is not rejected here. Any rejection has to come from the message
            // constructor or Send, and it would land in the catch below.
            try
            {
                // Create the message
                DeleteMailMessage message = new DeleteMailMessage(id);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the caught exception with the current stack trace instead of letting it
                // reach the caller.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null so the caller can tell that no delete request was built or sent.
                return null;
            }
        }
        /// <summary>
        /// Targets one recipient id plus a tag list, both passed through unchanged. The tag list is
        /// neither copied nor checked for null or emptiness here.
        /// </summary>
        public override DeleteReadMailMessagesMessage DeleteReadMailMessages(string recipientPlayerId,
                                                                             List<string> tags,
                                                                             DeleteReadMailMessagesMessage.OnResponse deleg,
                                                                             float? timeoutInSeconds)
        {
            // The try makes this method total from the caller's point of view: it either returns
            // the sent message or returns null after logging.
            try
            {
                // Create the message
                DeleteReadMailMessagesMessage message = new DeleteReadMailMessagesMessage(recipientPlayerId, tags);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Same error path as every other guarded method in this class: log through
                // GluonClient, then fall through to the null return.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null means the request was not completed, because construction or Send threw.
                return null;
            }
        }
        /// <summary>
        /// Tag-filtered form of the inbox status query. The tag list goes to the constructor, and
        /// the tag-less overload below uses the parameterless constructor instead.
        /// </summary>
        public override GetInboxStatusMessage GetInboxStatus(List<string> tags,
                                                             GetInboxStatusMessage.OnResponse deleg,
                                                             float? timeoutInSeconds)
        {
            // Guards construction and sending; compare the overload below, which has no such
            // guard.
            try
            {
                // Create the message
                GetInboxStatusMessage message = new GetInboxStatusMessage(tags);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // The logged stack is captured at this catch, which is also where the null return
                // is decided.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null so the caller does not receive a message whose send was interrupted
                // by an exception.
                return null;
            }
        }
        /// <summary>
        /// Overload without tags, built with the parameterless constructor. It has no try/catch, so
        /// an exception from construction or Send propagates to the caller instead of being logged
        /// and turned into null.
        /// </summary>
        public override GetInboxStatusMessage GetInboxStatus(GetInboxStatusMessage.OnResponse deleg,
                                                             float? timeoutInSeconds)
        {
            // Create the message
            GetInboxStatusMessage message = new GetInboxStatusMessage();

            // Send the message
            if(timeoutInSeconds != null && deleg != null)
                message.Send(deleg, (float)timeoutInSeconds);
            else if(timeoutInSeconds != null)
                message.Send((float)timeoutInSeconds);
            else if(deleg != null)
                message.Send(deleg);
            else
                message.Send();

            // Return the message
            return message;
        }
        /// <summary>
        /// Fetches a single mail by its id. The id is passed unchanged, and the same null-based
        /// choice of Send overload decides whether a callback and a timeout are attached.
        /// </summary>
        public override GetMailMessageByIdMessage GetMailMessageById(string id,
                                                                     GetMailMessageByIdMessage.OnResponse deleg,
                                                                     float? timeoutInSeconds)
        {
            // Any exception raised while building or sending the request is caught here, which
            // keeps the caller free of exception handling for this call.
            try
            {
                // Create the message
                GetMailMessageByIdMessage message = new GetMailMessageByIdMessage(id);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Records the failure in the error log together with the stack at the catch.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null return: no message object exists for the caller to track.
                return null;
            }
        }
        /// <summary>
        /// Paged mail query. page, size, the unread-only flag and the tags are passed straight
        /// through, with no range check on page or size; a zero or negative value reaches the
        /// constructor as given.
        /// </summary>
        public override GetMailMessage GetMail(int page,
                                               int size,
                                               bool unreadMessagesOnly,
                                               List<string> tags,
                                               GetMailMessage.OnResponse deleg,
                                               float? timeoutInSeconds)
        {
            // Everything from construction to dispatch is guarded, so argument problems found by
            // the constructor become a logged null result rather than an exception.
            try
            {
                // Create the message
                GetMailMessage message = new GetMailMessage(page, size, unreadMessagesOnly, tags);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logging replaces rethrowing here, so the caller's only sign of failure is the
                // null below.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null after logging, matching the other guarded request methods.
                return null;
            }
        }
        /// <summary>
        /// Tag-less form of GetMail with the same page, size and unread-only arguments. It has no
        /// try/catch, so exceptions from the constructor or Send propagate out of this method.
        /// </summary>
        public override GetMailMessage GetMail(int page,
                                               int size,
                                               bool unreadMessagesOnly,
                                               GetMailMessage.OnResponse deleg,
                                               float? timeoutInSeconds)
        {
            // Create the message
            GetMailMessage message = new GetMailMessage(page, size, unreadMessagesOnly);

            // Send the message
            if(timeoutInSeconds != null && deleg != null)
                message.Send(deleg, (float)timeoutInSeconds);
            else if(timeoutInSeconds != null)
                message.Send((float)timeoutInSeconds);
            else if(deleg != null)
                message.Send(deleg);
            else
                message.Send();

            // Return the message
            return message;
        }
        /// <summary>
        /// Paged query of sent mail filtered by tags. page and size are passed unchecked, and the
        /// tags list goes to the constructor as given.
        /// </summary>
        public override GetSentMailMessagesMessage GetSentMailMessages(int page,
                                               int size,
                                               List<string> tags,
                                               GetSentMailMessagesMessage.OnResponse deleg,
                                               float? timeoutInSeconds)
        {
            // Wraps construction and the chosen Send overload so that a failure in either is
            // logged and yields null.
            try
            {
                // Create the message
                GetSentMailMessagesMessage message = new GetSentMailMessagesMessage(page, size, tags);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // The exception is logged with the stack captured at this point.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null tells the caller that no sent-mail request is in flight.
                return null;
            }
        }

        /// <summary>
        /// Tag-less overload of GetSentMailMessages. Without a try/catch, an exception thrown by
        /// the constructor or by Send reaches the caller directly.
        /// </summary>
        public override GetSentMailMessagesMessage GetSentMailMessages(int page,
                                                                       int size,
                                                                       GetSentMailMessagesMessage.OnResponse deleg,
                                                                       float? timeoutInSeconds)
        {
            // Create the message
            GetSentMailMessagesMessage message = new GetSentMailMessagesMessage(page, size);

            // Send the message
            if (timeoutInSeconds != null && deleg != null)
                message.Send(deleg, (float)timeoutInSeconds);
            else if (timeoutInSeconds != null)
                message.Send((float)timeoutInSeconds);
            else if (deleg != null)
                message.Send(deleg);
            else
                message.Send();

            // Return the message
            return message;
        }

        /// <summary>
        /// Adds a handler to the multicast onMailMessage delegate. Handlers run in the order they
        /// were added, and adding the same handler twice makes it run twice per notification.
        /// </summary>
        public override void AddMailMessageCallback(OnMailMessageNotification deleg)
        {
            // Combining with += works even while the field is still null, so the first
            // subscription needs no setup.
            this.onMailMessage += deleg;
        }
        /// <summary>
        /// Removes one occurrence of the handler; a handler added twice needs two calls here to
        /// stop it entirely.
        /// </summary>
        public override void RemoveMailMessageCallback(OnMailMessageNotification deleg)
        {
            // Removing a handler that was never added leaves the delegate unchanged and throws
            // nothing.
            this.onMailMessage -= deleg;
        }

        /// <summary>
        /// Marks one mail as read by id, sending through whichever overload matches the non-null
        /// optional arguments.
        /// </summary>
        public override MarkMailAsReadMessage MarkMailAsRead(string id,
                                                                  MarkMailAsReadMessage.OnResponse deleg,
                                                                  float? timeoutInSeconds)
        {
            // Guards both the constructor and Send so that this call never throws to its caller.
            try
            {
                // Create the message
                MarkMailAsReadMessage message = new MarkMailAsReadMessage(id);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the failure along with the stack captured in this handler.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null; the caller gets no message object and no callback for this
                // request.
                return null;
            }
        }
        /// <summary>
        /// Bulk counterpart of MarkMailAsRead: it takes a recipient id and a tag list instead of a
        /// single mail id, and both values go unchanged to the constructor.
        /// </summary>
        public override MarkMailMessagesAsReadMessage MarkMailMessagesAsRead(string recipientPlayerId,
                                                                             List<string> tags,
                                                                             MarkMailMessagesAsReadMessage.OnResponse deleg,
                                                                             float? timeoutInSeconds)
        {
            // Exceptions from creating or sending the bulk mark-as-read request are caught below.
            try
            {
                // Create the message
                MarkMailMessagesAsReadMessage message = new MarkMailMessagesAsReadMessage(recipientPlayerId, tags);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Reports the exception and the stack at this point through the shared client's
                // error log.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null is returned so the caller can detect the failed request.
                return null;
            }
        }
        /// <summary>
        /// Full form of SendMail: sender and recipient ids, subject, body, tags and an optional
        /// expiry date are all forwarded unchanged. A null expiryDate is passed as null to this
        /// constructor rather than switching to the overload below.
        /// </summary>
        public override SendMailMessage SendMail(string fromPlayerId,
                                                 string toPlayerId,
                                                 string subject,
                                                 string body,
                                                 List<string> tags,
                                                 DateTime? expiryDate,
                                                 SendMailMessage.OnResponse deleg,
                                                 float? timeoutInSeconds)
        {
            // The try covers the six-argument constructor and the Send dispatch, so bad mail
            // fields found by the constructor produce a logged null.
            try
            {
                // Create the message
                SendMailMessage message = new SendMailMessage(fromPlayerId, toPlayerId, subject, body, tags, expiryDate);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception with the stack taken at this catch.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null, so no sent-mail message is available to the caller after a
                // failure.
                return null;
            }
        }
        /// <summary>
        /// Overload without expiryDate that uses the five-argument constructor. It has no
        /// try/catch, so failures propagate to the caller instead of being logged.
        /// </summary>
        public override SendMailMessage SendMail(string fromPlayerId,
                                                 string toPlayerId,
                                                 string subject,
                                                 string body,
                                                 List<string> tags,
                                                 SendMailMessage.OnResponse deleg,
                                                 float? timeoutInSeconds)
        {
            // Create the message
            SendMailMessage message = new SendMailMessage(fromPlayerId, toPlayerId, subject, body, tags);

            // Send the message
            if(timeoutInSeconds != null && deleg != null)
                message.Send(deleg, (float)timeoutInSeconds);
            else if(timeoutInSeconds != null)
                message.Send((float)timeoutInSeconds);
            else if(deleg != null)
                message.Send(deleg);
            else
                message.Send();

            // Return the message
            return message;
        }


        /// <summary>
        /// Sends a list of matchmaking score deltas in one message. The list is handed to the
        /// constructor unchanged, and no per-item check happens here.
        /// </summary>
        public override ApplyDeltaToMatchmakingScoresMessage ApplyDeltaToMatchmakingScores(List<MatchmakingScoreDelta> matchmakingScores,
                                                                                           ApplyDeltaToMatchmakingScoresMessage.OnResponse deleg,
                                                                                           float? timeoutInSeconds)
        {
            // Construction and sending share this guard, so one failing request does not throw
            // into the caller.
            try
            {
                // Create the message
                ApplyDeltaToMatchmakingScoresMessage message = new ApplyDeltaToMatchmakingScoresMessage(matchmakingScores);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // The error log receives the exception details and the stack current at this
                // handler.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null return signals that the score-delta request was not sent.
                return null;
            }
        }
        /// <summary>
        /// Passes the matchmaking id, presence type, player id, score bounds and requested match
        /// count straight to the message. Nothing here checks that minScore is at most maxScore or
        /// that numMatches is positive; for example, 500 and 100 reach the constructor in that
        /// order.
        /// </summary>
        public override GetMatchesByScoreRangeMessage GetMatchesByScoreRange(string matchmakingId,
                                                                             PresenceType presenceType,
                                                                             string playerId,
                                                                             long minScore,
                                                                             long maxScore,
                                                                             int numMatches,
                                                                             GetMatchesByScoreRangeMessage.OnResponse deleg,
                                                                             float? timeoutInSeconds)
        {
            // Any exception while building or sending the range query is caught and turned into a
            // logged null.
            try
            {
                // Create the message
                GetMatchesByScoreRangeMessage message = new GetMatchesByScoreRangeMessage(matchmakingId, presenceType, playerId, minScore, maxScore, numMatches);
                
                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the failure with the stack captured at this point.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null to mark that no query message exists.
                return null;
            }
        }

        /// <summary>
        /// Paged lookup: maxResultsToReturn and firstResult are forwarded as given, along with the
        /// attribute names to return. No bounds check happens here.
        /// </summary>
        public override GetPlayersWhoLockedMeMessage GetPlayersWhoLockedMe(int maxResultsToReturn,
                                                                                int firstResult,
                                                                                List<string> attributeNames,
                                                                                GetPlayersWhoLockedMeMessage.OnResponse deleg,
                                                                                float? timeoutInSeconds)
        {
            // The guard keeps constructor or Send failures from reaching the caller.
            try
            {
                // Create the message
                GetPlayersWhoLockedMeMessage message = new GetPlayersWhoLockedMeMessage(maxResultsToReturn, firstResult, attributeNames);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Writes the exception and the current stack to the error log.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null after logging, so the caller must check before using the result.
                return null;
            }
        }
        /// <summary>
        /// Forwards the attribute names, lock duration in seconds, the optimistic-locking flag and
        /// the player ids to one message. lockDurationSeconds is not range-checked here, so zero or
        /// negative values pass through.
        /// </summary>
        public override LockAndGetAttributesMessage LockAndGetAttributes(List<string> attributeNames,
                                                                         int lockDurationSeconds,
                                                                         bool optimisticLocking,
                                                                         List<string> playerIds,
                                                                         LockAndGetAttributesMessage.OnResponse deleg,
                                                                         float? timeoutInSeconds)
        {
            // Construction and sending are wrapped so that failures end in the logged null path
            // below.
            try
            {
                // Create the message
                LockAndGetAttributesMessage message = new LockAndGetAttributesMessage(attributeNames, lockDurationSeconds, optimisticLocking, playerIds);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception with the stack taken in this catch.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null here means the request was never completed and no response delegate was
                // registered through it.
                return null;
            }
        }
        /// <summary>
        /// Sends the list of per-player attribute sets in one message. The list is neither copied
        /// nor checked for emptiness here.
        /// </summary>
        public override SetAttributesAndUnlockMessage SetAttributesAndUnlock(List<PlayerAndAttributes> playerAndAttributes,
                                                                                  SetAttributesAndUnlockMessage.OnResponse deleg,
                                                                                  float? timeoutInSeconds)
        {
            // Exceptions from the constructor or Send are handled below instead of propagating.
            try
            {
                // Create the message
                SetAttributesAndUnlockMessage message = new SetAttributesAndUnlockMessage(playerAndAttributes);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception with the stack captured at this catch through
                // GluonClient.Instance.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null return tells the caller that the request did not go out.
                return null;
            }
        }

        /// <summary>
        /// Takes a list of matchmaking ids and a list of player ids and passes both to the
        /// constructor. How the two lists are paired is left to the message class.
        /// </summary>
        public override SetMatchmakingPlayersActiveMessage SetMatchmakingPlayersActive(List<string> listMatchmakingIds,
                                                                                            List<string> playerIds,
                                                                                            SetMatchmakingPlayersActiveMessage.OnResponse deleg,
                                                                                            float? timeoutInSeconds)
        {
            // Guards construction and dispatch, so this method never throws to its caller.
            try
            {
                // Create the message
                SetMatchmakingPlayersActiveMessage message = new SetMatchmakingPlayersActiveMessage(listMatchmakingIds, playerIds);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception together with the stack at this handler.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null after a failure, as the other guarded methods do.
                return null;
            }
        }
        /// <summary>
        /// Like SetMatchmakingPlayersActive, but players come as PlayerAndTTL items rather than
        /// bare ids, forwarded unchanged with the matchmaking id list.
        /// </summary>
        public override SetMatchmakingPlayersInactiveMessage SetMatchmakingPlayersInactive(List<string> listMatchmakingIds,
                                                                                               List<PlayerAndTTL> listPlayersAndTTLs,
                                                                                               SetMatchmakingPlayersInactiveMessage.OnResponse deleg,
                                                                                               float? timeoutInSeconds)
        {
            // Any throw during construction or sending is caught below.
            try
            {
                // Create the message
                SetMatchmakingPlayersInactiveMessage message = new SetMatchmakingPlayersInactiveMessage(listMatchmakingIds, listPlayersAndTTLs);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Writes the exception and the current stack to the error log.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null so the caller can tell the request failed.
                return null;
            }
        }
        /// <summary>
        /// Sends absolute matchmaking scores, unlike ApplyDeltaToMatchmakingScores, which sends
        /// deltas. The list goes to the constructor as given.
        /// </summary>
        public override SetMatchmakingScoresMessage SetMatchmakingScores(List<MatchmakingScore> matchmakingScores,
                                                                         SetMatchmakingScoresMessage.OnResponse deleg,
                                                                         float? timeoutInSeconds)
        {
            // Both constructor and Send failures fall into the catch below.
            try
            {
                // Create the message
                SetMatchmakingScoresMessage message = new SetMatchmakingScoresMessage(matchmakingScores);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception with the stack captured here.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null return marks the failed score update.
                return null;
            }
        }

        /// <summary>
        /// Forwards an integer currency type and a signed integer delta; a negative delta such as
        /// -50 is passed as is, with no sign or range check here.
        /// </summary>
        public override ApplyCurrencyDeltaMessage ApplyCurrencyDelta(int currencyType,
                                                                     int delta,
                                                                     ApplyCurrencyDeltaMessage.OnResponse deleg,
                                                                     float? timeoutInSeconds)
        {
            // Wraps creation and sending of the currency change so that failures become a logged
            // null.
            try
            {
                // Create the message
                ApplyCurrencyDeltaMessage message = new ApplyCurrencyDeltaMessage(currencyType, delta);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Records the exception and the stack at this catch in the error log.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null, leaving the caller with no message to track.
                return null;
            }
        }

        /// <summary>
        /// Sends a nickname together with a game id, both unchanged; empty or null strings are not
        /// rejected here.
        /// </summary>
        public override CheckNickNameMessage CheckNickName(string nickName,
                                                                string gameId,
                                                                CheckNickNameMessage.OnResponse deleg,
                                                                float? timeoutInSeconds)
        {
            // The guard turns any exception from construction or Send into the logged null path.
            try
            {
                // Create the message
                CheckNickNameMessage message = new CheckNickNameMessage(nickName, gameId);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the failure with the stack captured in this handler.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null when the nickname check could not be sent.
                return null;
            }
        }
        /// <summary>
        /// Sends a single receipt string. Nothing here parses or checks the receipt; it goes to the
        /// message constructor as given.
        /// </summary>
        public override ConsumeInAppPurchaseMessage ConsumeInAppPurchase(string receipt,
                                                                              ConsumeInAppPurchaseMessage.OnResponse deleg,
                                                                              float? timeoutInSeconds)
        {
            // Failures while building or sending the receipt message are caught below.
            try
            {
                // Create the message
                ConsumeInAppPurchaseMessage message = new ConsumeInAppPurchaseMessage(receipt);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Writes the exception details and current stack to the error log.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null so the caller knows the receipt was not sent.
                return null;
            }
        }
        /// <summary>
        /// Forwards the currency type, a provider type string, the raw receipt data and an initial
        /// ReceiptState value to one message, with no validation in this method.
        /// </summary>
        public override CreateWalletReceiptMessage CreateWalletReceipt(int currencyType,
                                                                            string providerType,
                                                                            string receiptData,
                                                                            ReceiptState initialState,
                                                                            CreateWalletReceiptMessage.OnResponse deleg,
                                                                            float? timeoutInSeconds)
        {
            // Construction and dispatch are guarded together.
            try
            {
                // Create the message
                CreateWalletReceiptMessage message = new CreateWalletReceiptMessage(currencyType, providerType, receiptData, initialState);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception with the stack taken at this catch.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null return signals that no wallet receipt request was sent.
                return null;
            }
        }

        /// <summary>
        /// Deletes every attribute of one player id. Unlike DeleteAttributes below, it takes no
        /// name list.
        /// </summary>
        public override DeleteAllAttributesMessage DeleteAllAttributes(string playerId,
                                                                            DeleteAllAttributesMessage.OnResponse deleg,
                                                                            float? timeoutInSeconds)
        {
            // Exceptions from the constructor or Send are handled below instead of reaching the
            // caller.
            try
            {
                // Create the message
                DeleteAllAttributesMessage message = new DeleteAllAttributesMessage(playerId);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the failure along with the stack current at this handler.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null after logging.
                return null;
            }
        }
        /// <summary>
        /// Deletes only the named attributes of one player. Both the id and the list are passed
        /// unchanged, and an empty list is not rejected here.
        /// </summary>
        public override DeleteAttributesMessage DeleteAttributes(string playerId,
                                                                      List<string> attributeNames,
                                                                      DeleteAttributesMessage.OnResponse deleg,
                                                                      float? timeoutInSeconds)
        {
            // Guards creation and sending of the delete request.
            try
            {
                // Create the message
                DeleteAttributesMessage message = new DeleteAttributesMessage(playerId, attributeNames);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception and the stack captured at this catch.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null so the caller can detect the failed delete.
                return null;
            }
        }

        /// <summary>
        /// Fetches all attributes for one player id, using the same deleg/timeout dispatch as the
        /// other request methods.
        /// </summary>
        public override GetAllAttributesMessage GetAllAttributes(string playerId, GetAllAttributesMessage.OnResponse deleg,
                                                                      float? timeoutInSeconds)
        {
            // Any exception while building or sending is caught below.
            try
            {
                // Create the message
                GetAllAttributesMessage message = new GetAllAttributesMessage(playerId);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Writes the exception and current stack to the error log.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Null return: the attribute request was not sent.
                return null;
            }
        }

        /// <summary>
        /// Multi-player form of GetAttributes: a list of player ids and a list of attribute names
        /// go to one message.
        /// </summary>
        public override GetAttributesForPlayersMessage GetAttributesForPlayers(List<string> playerIds,
                                                                                    List<string> attributeNames,
                                                                                    GetAttributesForPlayersMessage.OnResponse deleg,
                                                                                    float? timeoutInSeconds)
        {
            // Construction and sending share this guard.
            try
            {
                // Create the message
                GetAttributesForPlayersMessage message = new GetAttributesForPlayersMessage(playerIds, attributeNames);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception with the stack at this handler.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null after a failure.
                return null;
            }
        }

        /// <summary>
        /// Single-player attribute fetch. The Send dispatch is written on single lines here but
        /// chooses overloads by the same null checks on deleg and timeoutInSeconds.
        /// </summary>
        public override GetAttributesMessage GetAttributes(string playerId,
                                                           List<string> attributeNames,
                                                           GetAttributesMessage.OnResponse deleg,
                                                           float? timeoutInSeconds)
        {
            // Exceptions from the constructor or any Send overload fall into the catch below.
            try
            {
                // Create the message
                GetAttributesMessage message = new GetAttributesMessage(playerId, attributeNames);

                // Send the message
                if (timeoutInSeconds != null && deleg != null) message.Send(deleg, (float)timeoutInSeconds);
                else if (timeoutInSeconds != null) message.Send((float)timeoutInSeconds);
                else if (deleg != null) message.Send(deleg);
                else message.Send();

                // Return the message
                return message;
            }
            catch (System.Exception e)
            {
                // Logs the failure with the stack captured here.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null so no partly sent message reaches the caller.
                return null;
            }
        }

        /// <summary>
        /// Takes no request arguments; the parameterless constructor builds the message, and only
        /// deleg and timeoutInSeconds affect how it is sent.
        /// </summary>
        public override GetCurrenciesMessage GetCurrencies(GetCurrenciesMessage.OnResponse deleg, float? timeoutInSeconds)
        {
            // Unlike the other parameterless overloads in this class, this one is wrapped, so its
            // failures are logged and return null.
            try
            {
                // Create the message
                GetCurrenciesMessage message = new GetCurrenciesMessage();

                // Send the message
                if (timeoutInSeconds != null && deleg != null) message.Send(deleg, (float)timeoutInSeconds);
                else if (timeoutInSeconds != null) message.Send((float)timeoutInSeconds);
                else if (deleg != null) message.Send(deleg);
                else message.Send();

                // Return the message
                return message;
            }
            catch (System.Exception e)
            {
                // Logs the exception and the stack captured at this catch.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null when the currency query could not be sent.
                return null;
            }
        }

        /// <summary>
        /// Sends a list of player ids in one message, forwarded as given without de-duplication or
        /// an emptiness check.
        /// </summary>
        public override GetPlayersOnlineMessage GetPlayersOnline(List<string> playerIds,
                                                                      GetPlayersOnlineMessage.OnResponse deleg,
                                                                      float? timeoutInSeconds)
        {
            // Guards construction and dispatch so that this call does not throw.
            try
            {
                // Create the message
                GetPlayersOnlineMessage message = new GetPlayersOnlineMessage(playerIds);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Writes the exception details and current stack to the error log.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null after a failure.
                return null;
            }
        }
        /// <summary>
        /// Sends the device id, push token and tags, first consulting
        /// usedNewRegisterPushNotification. A false flag logs a deprecation warning; a true flag is
        /// reset to false without warning. So when the flag is true on entry, only this call skips
        /// the warning, and the next call with the flag still false warns again.
        /// </summary>
        public override RegisterPushNotificationTokenMessage RegisterPushNotificationToken(string deviceUDID,
                                                                                               string pushNotificationDeviceToken,
                                                                                               List<string> tags,
                                                                                               RegisterPushNotificationTokenMessage.OnResponse deleg,
                                                                                               float? timeoutInSeconds)
        {
            // The try also covers the flag check and reset, which happen before the message is
            // built. If construction later throws, the flag has already been cleared.
            try
            {
                // Check to see if the new register push notification is used.
                if (this.usedNewRegisterPushNotification == false)
                {
                    // The warning is only logged; the request is still built and sent after it.
                    GluonClient.Instance.LogMessage("[GluonImpl] DEPRECATED - RegisterPushNotification() should be used instead", LogLevel.LOG_LEVEL_WARN);
                }
                else
                {
                    // Clearing the flag makes it one-shot: it must be set true again before each
                    // call that should skip the warning.
                    this.usedNewRegisterPushNotification = false;
                }

                // Create the message
                RegisterPushNotificationTokenMessage message = new RegisterPushNotificationTokenMessage(deviceUDID, pushNotificationDeviceToken, tags);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs any exception from the flag handling, construction or Send, with the stack
                // captured at this catch.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null; a flag cleared before the failure stays cleared.
                return null;
            }
        }

        /// <summary>
        /// Searches by a credential type and a list of identifiers, capped by maxPlayersToReturn.
        /// The cap is passed unchecked, so zero or negative values reach the constructor as given.
        /// </summary>
        public override SearchForPlayersMessage SearchForPlayers(PlayerCredentialType playerCredentialType,
                                                                      List<string> identifiers,
                                                                      int maxPlayersToReturn,
                                                                      SearchForPlayersMessage.OnResponse deleg,
                                                                      float? timeoutInSeconds)
        {
            // Construction and sending of the search request are guarded together.
            try
            {
                // Create the message
                SearchForPlayersMessage message = new SearchForPlayersMessage(playerCredentialType, identifiers, maxPlayersToReturn);

                // Send the message
                if(timeoutInSeconds != null && deleg != null)
                    message.Send(deleg, (float)timeoutInSeconds);
                else if(timeoutInSeconds != null)
                    message.Send((float)timeoutInSeconds);
                else if(deleg != null)
                    message.Send(deleg);
                else
                    message.Send();

                // Return the message
                return message;
            }
            catch(System.Exception e)
            {
                // Logs the exception with the stack captured in this handler.
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                // Returns null so the caller can tell the search request was not sent.
                return null;
            }
        }
    }
}
