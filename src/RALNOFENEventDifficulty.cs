/*
 * The three tiers of an event, in the order of the event's stage lists (easy, medium, hard).
 */
public enum RALNOFENEventDifficulty
{
	EASY = 0,
	NORMAL = 1,
	HARD = 2,
}
