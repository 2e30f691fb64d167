/*
 * Plain public-field record for one guild listing, which the guild search manager fills from each
 * server result entry.
 */
using System;

    public class Guild
    {
        public int gldPosition;
        public String gldName;
        public int gldLevel;
        public int gldVP;
        public int gldMembersCur;
        public int gldMembersTotal;
        public int gldReqGS;
        public JoinRequestStatus gldReqStatus;
        public GuildJoinType gldType;

        public Guild()
        {
        }
    }
