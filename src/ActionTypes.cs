/*
 * What a tournament counts towards the player's VP (TournamentData "vpAction", parsed by name).
 */
public enum ActionTypes
{
	KILL_ENEMY,
	FINISH_LEVEL,
	SURVIVAL_KILL,
	SURVIVAL_WAVE,
	EVOLUTION,
	FUSION,
	GACHA,
	PVP,
	TIERED_SPENDER,
}
