using System.Collections.Generic;
namespace zenmetor.Telbeto
{
	/// <summary>
	/// The Gluon response message for getPlayersWhoLockedMe. One can query this response for:
	/// 1. list of players that locked me
	/// 2. attributes the locker modified when they locked me
	/// 3. attributes and values the lockers have that matches my attribute filters
	/// 3. if I was locked, the time locked
	/// 4. if I was locked, the time after which I will be automatically unlocked
	/// </summary>
	public class GetPlayersWhoLockedMeResponse : AbstractGluonResponseMessage
    {
        public GetPlayersWhoLockedMeResponse() {}

	    public List<LockDetail> lockDetails	{ get; set; }


		public override string ToString ()
		{
			string lockDetailsString = string.Empty;
			if (lockDetails != null)
			{
				foreach (LockDetail detail in lockDetails)
				{
					lockDetailsString = lockDetailsString + detail + "\n";
				}
			}

			string outputString = "GetPlayersWhoLockedMeResponse: \n" +
					              "  lockDetails: " + lockDetailsString + "\n" +
					              "  " + StatusToString();

			return outputString;
		}
    }
}
