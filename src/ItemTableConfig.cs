/*
 * Numbering of the item table: the class an item is for (ItemData._class), NONE for any class.
 */
public class ItemTableConfig
{
	public enum ClassType
	{
		MAGE = 0,
		WARRIOR = 1,
		MONK = 2,
		ROUGE = 3,
		NONE = 9,
	}
}
