/*
 * A level's state as the town reads it (the values of EW_LEVEL_STATE): a level ranked E or better
 * has been passed.
 */
public enum LevelState
{
	LOCKED = 0,
	NEW_UNLOCK = 1,
	PASSED = 2,
}
