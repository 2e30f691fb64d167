/*
 * Enumerates four test user identifiers, valued zero to three.
 */
using zenmetor.Telbeto;

namespace zenmetor.Telbeto
{
	public enum TestUser
	{
		TESTUSER_1,
		TESTUSER_2,
		TESTUSER_3,
		TESTUSER_4
	}
}
