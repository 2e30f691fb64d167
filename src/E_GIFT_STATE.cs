/*
 * Where the limited-time gift offer stands for a hero (PlayerProfile._giftState): not offered yet,
 * running (its countdown ticks), over.
 */
public enum E_GIFT_STATE
{
	NONE = 0,
	START = 1,
	FINISH = 2,
}
