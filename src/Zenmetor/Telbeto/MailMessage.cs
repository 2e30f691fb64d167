/*
 * Holds a mail message: its id, sender and recipient info, subject, body, read flag, creation date
 * and tags. Three display helpers split the subject on a fixed separator into up to three parts
 * and pick sender, alliance or subject text out of them. Each helper splits the subject itself
 * with a limit of 3, so any extra separators stay inside the third part.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class MailMessage
    {
        /// <summary>
        /// The separator itself. It must not appear inside the sender or alliance part, or the
        /// parts shift position.
        /// </summary>
        public const string SUBJECT_SPLIT_SEPERATOR_STR = ":\t:";
        /// <summary>
        /// String.Split with a string separator takes an array, so the constant is wrapped once
        /// here for all three helpers.
        /// </summary>
        public static readonly string[] SUBJECT_SPLIT_SEPERATOR = new string[] {SUBJECT_SPLIT_SEPERATOR_STR};

        /// <summary>
        /// The tags list is stored as given.
        /// </summary>
        public MailMessage( 
                string id, 
                PlayerInfo fromPlayerInfo, 
                PlayerInfo toPlayerInfo, 
                string subject, 
                string body, 
                bool   isRead, 
                DateTime createDate, 
                List<string> tags
        )
        {
            this.id = id;
            this.fromPlayerInfo = fromPlayerInfo;
            this.toPlayerInfo = toPlayerInfo;
            this.subject = subject;
            this.body = body;
            this.isRead = isRead;
            this.createDate = createDate;
            this.tags = tags;
        }

        /// <summary>
        /// Leaves all properties at their defaults, including a null subject, which the helpers
        /// need to be set.
        /// </summary>
        public MailMessage()
        {
        }

        public string id { get; set; }

        public PlayerInfo fromPlayerInfo { get; set; }

        public PlayerInfo toPlayerInfo { get; set; }

        public string subject { get; set; }

        public string body { get; set; }

        public bool isRead { get; set; }

        public DateTime createDate { get; set; }

        public List<string> tags { get; set; }

        override public string ToString()
        {
            string stringOfTags = String.Empty;
            if ( tags != null ) {
                foreach( string tag in tags ) {
                    stringOfTags += tag + " ";
                }
            }

            // The nested player infos print on their own lines after a newline. The result ends
            // with a newline, which containers rely on when they list messages.
            string returnString = 
                    "    id: " + id + 
                    "\n    fromPlayerInfo: \n" + fromPlayerInfo +
                    "\n    toPlayerInfo: \n" + toPlayerInfo +
                    "\n    subject: " + subject + 
                    "\n    body: " + body + 
                    "\n    isRead: " + isRead +
                    "\n    createDate: " + createDate +
                    "\n    tags: " + stringOfTags + "\n";
            return returnString;
        }

        /** subject is formatted as "{SENDER}:\t:{ALLIANCE}:\t:{SUBJECT}" */
        public string GetSubjectToDisplay()
        {
            // Without a third part, the whole subject is returned untrimmed.
            string subjectToDisplay = this.subject;
            // A limit of 3 keeps any later separators in the last part. For example,
            // "X:\t:Y:\t:Z:\t:W" gives ["X","Y","Z:\t:W"].
            String[] subjectTokens = this.subject.Split( SUBJECT_SPLIT_SEPERATOR, 3, StringSplitOptions.None );

            if( subjectTokens.Length > 2 ) {
                // For "X:\t:Y:\t: Hi " the third part trimmed gives "Hi".
                subjectToDisplay = this.subject.Split( SUBJECT_SPLIT_SEPERATOR, 3, StringSplitOptions.None )[2].Trim();
            }

            return subjectToDisplay;
        }

        /** subject is formatted as "{SENDER}:\t:{ALLIANCE}:\t:{SUBJECT}" */
        public string GetAllianceToDisplay()
        {
            // With no separator in the subject, the alliance is the empty string.
            string allianceToDisplay = string.Empty;
            String[] subjectTokens = this.subject.Split( SUBJECT_SPLIT_SEPERATOR, 3, StringSplitOptions.None );

            if( subjectTokens.Length > 1 ) {
                // For "X:\t: Y :\t:Z" the second part is " Y ", trimmed to "Y". A subject with
                // only one separator still yields this part.
                allianceToDisplay = this.subject.Split( SUBJECT_SPLIT_SEPERATOR, 3, StringSplitOptions.None )[1].Trim();
            }

            return allianceToDisplay;
        }

        /** subject is formatted as "{SENDER}:\t:{ALLIANCE}:\t:{SUBJECT}" */
        public string GetSenderToDisplay()
        {
            // Reads the sender's playerId first, so fromPlayerInfo must be non-null even when the
            // subject supplies the name.
            string senderToDisplay = this.fromPlayerInfo.playerId;
            // Split returns at least one element, so the first part is always there. With no
            // separator that part is the whole subject.
            String[] subjectTokens = this.subject.Split( SUBJECT_SPLIT_SEPERATOR, 3, StringSplitOptions.None );

            if( subjectTokens.Length > 0 ) {
                // For "X :\t:Y:\t:Z" the result is "X", and a subject with no separator comes back
                // trimmed.
                senderToDisplay = this.subject.Split( SUBJECT_SPLIT_SEPERATOR, 3, StringSplitOptions.None )[0].Trim();
            }

            return senderToDisplay;
        }
    }
}
