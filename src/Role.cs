/*
 * The heroes' class numbers as AccountProfile._curRole holds them; the knight is the warrior.
 */
public static class Role
{
	public const int ROLE_KNIGHT = (int)EnumRole.Warrior;
}
