/*
 * The game's Facebook session as Gluon's Facebook login reads it. The build carries no Facebook
 * SDK, so no session is ever opened: a login answers that it failed, and the session stays not
 * started.
 */
using zenmetor.Telbeto;

public class ZenmetorOnFacebookWrapper : FacebookWrapper
{
    public static readonly ZenmetorOnFacebookWrapper instance = new ZenmetorOnFacebookWrapper();

    private FacebookStatus _status = FacebookStatus.NOT_STARTED;

    public void Login(System.Action<bool> onFacebookLoggedIn)
    {
        _status = FacebookStatus.ERROR;
        onFacebookLoggedIn(false);
    }

    public void Logout()
    {
        _status = FacebookStatus.NOT_STARTED;
    }

    public string auth { get { return null; } }
    public string id { get { return null; } }
    public string name { get { return null; } }
    public FacebookStatus status { get { return _status; } }
}
