/*
 * The player actions a tournament counts valor points for (TournamentData._actionType, the
 * "vp_action" sent with a fusion or evolution).
 */
public enum ActionTypes
{
	EVOLUTION,
	FINISH_LEVEL,
	FUSION,
	GACHA,
	KILL_ENEMY,
	PVP,
	SURVIVAL_KILL,
	SURVIVAL_WAVE,
	TIERED_SPENDER,
}
