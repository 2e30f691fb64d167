/*
 * A contract exposing one call that logs in with publishing permissions.
 */
namespace Zenmetor.ZenmetorFacebook
{
	public interface Facebook
	{
		void LoginWithPublishPermissions();
	}
}
