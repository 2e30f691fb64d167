/*
 * The difficulty tiers of a tower event, in order; a tier's number is its index among the event's
 * stage lists.
 */
public enum RALNOFENEventDifficulty
{
	EASY = 0,
	NORMAL = 1,
	HARD = 2,
}
