namespace zenmetor.Telbeto
{
	/// <summary>Indicates the current state of a player.</summary>
	public enum PresenceType {
		ONLINE,
		OFFLINE,
		/// <summary>
		/// EITHER matches a player in any presence state, so it is a query value rather than a
		/// state a player can be in.
		/// </summary>
		EITHER
	}
}
