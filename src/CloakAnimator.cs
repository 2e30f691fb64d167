/// <summary>
/// Marks the cloak of a hero model: the character select screen gives the renderer under it a
/// material of its own to tint.
/// </summary>
public class CloakAnimator : UnityEngine.MonoBehaviour
{
}
