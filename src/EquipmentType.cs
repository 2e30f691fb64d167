/*
 * The equipment slots of a character's data row (AcData), in the order of its "equip<n>" columns.
 */
public enum EquipmentType
{
	Weapon = 0,
	Helm = 1,
	Shoulder = 2,
	Belt = 3,
	Armpiece = 4,
	Leggings = 5,
	Necklace = 6,
	Ring = 7,
}
