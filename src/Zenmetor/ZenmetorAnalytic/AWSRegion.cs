/*
 * The AWS regions the analytics stream may live in (names as the server post gives them).
 */
namespace Zenmetor.ZenmetorAnalytic
{
	public enum AWSRegion
	{
		USEast1,
		USWest1,
		USWest2,
		EUWest1,
		APNortheast1,
		APSoutheast1,
	}
}
