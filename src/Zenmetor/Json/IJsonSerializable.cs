namespace zenmetor.json
{
	/// <summary>
	/// Marks a type whose public data is sent as JSON (the custom game server payloads).
	/// </summary>
	public interface IJsonSerializable
	{
	}
}
