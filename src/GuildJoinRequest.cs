/// <summary>
/// Holds one guild join request's ids and name, with a three-slot level array starting zeroed.
/// </summary>
public class GuildJoinRequest
{
	public string _requestId;
	public string _playerId;
	public string _name;
	public int[] _levels;

	public GuildJoinRequest( string requestId, string playerId, string name )
	{
		_requestId = requestId;
		_playerId = playerId;
		_name = name;
		_levels = new int[3];
	}
}
