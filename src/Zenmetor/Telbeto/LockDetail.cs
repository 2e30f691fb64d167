using System.Collections.Generic;
namespace zenmetor.Telbeto
{
	/// <summary>
	/// This object contains the following data
	/// 1. The ID of the player that the locker has locked
	/// 2. the list of attributes modified by the locker when the player was locked
	/// 3. the list of attribtues and corresponding values belonging to the locker wheh the player was locked
	/// 4. The time when the player was locked
	/// 5. The amount of time the player can remain locked with no action by the locker before automaticaly unlocking
	/// </summary>
	public class LockDetail
    {
        public LockDetail(PlayerInfo playerInfo, System.DateTime whenLocked, List<PlayerAttribute> attributesModifiedWhenLocked, List<PlayerAttribute> lockerAttributes, System.DateTime reverseLockTime)
        {
        	this.playerInfo = playerInfo;
        	this.whenLocked = whenLocked;
            this.attributesModifiedWhenLocked = attributesModifiedWhenLocked;
            this.reverseLockTime = reverseLockTime;
			this.lockerAttributes = lockerAttributes;
        }

        public LockDetail() {}

        public PlayerInfo playerInfo { get; set; }
        public System.DateTime whenLocked { get; set; }
        public List<PlayerAttribute> attributesModifiedWhenLocked { get; set; }
		public List<PlayerAttribute> lockerAttributes { get; set; }      
        public System.DateTime reverseLockTime { get; set; }

		public override string ToString ()
		{
			string attributesModifiedWhenLockedString = string.Empty;
			string lockerAttributesString = string.Empty;
			
			if (attributesModifiedWhenLocked != null)
			{
				foreach (PlayerAttribute attribute in attributesModifiedWhenLocked)
				{
					attributesModifiedWhenLockedString = attributesModifiedWhenLockedString + attribute + "\n";
				}
			}
			
			if (lockerAttributes != null)
			{
				foreach (PlayerAttribute attribute in lockerAttributes)
				{
					lockerAttributesString = lockerAttributesString + attribute + "\n";
				}
			}

			string outputString = string.Concat(
					"    playerInfo: ", playerInfo, "\n",
			        "    whenLocked: ", whenLocked, "\n",
			        "    attributesModifiedWhenLocked: ", attributesModifiedWhenLockedString, "\n",
			        "    lockerAttributes: ", lockerAttributesString, "\n",
			        "    reverseLockTime: ", reverseLockTime, "\n"
			);

			return outputString;
		}
    }
}
