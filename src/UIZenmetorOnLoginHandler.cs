/// <summary>
/// The login screen of the maker's online account (Facebook or e-mail) that GluonManager can be
/// given; nothing in the game reads it.
/// </summary>
public class UIZenmetorOnLoginHandler : UnityEngine.MonoBehaviour
{
}
