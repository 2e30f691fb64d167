/// <summary>
/// A weapon worn on a hero model; an avatar's weapons are removed before it is dressed again.
/// </summary>
public class EWWeapon : EWEquipmentsBase
{
}
