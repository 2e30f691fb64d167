/*
 * Enumerates who can own a document: player, game, group or administrator.
 */
namespace zenmetor.Telbeto
{
	public enum DocumentOwnerType {
		PLAYER,
		GAME,
		GROUP,
		ADMINISTRATOR
	}
}
