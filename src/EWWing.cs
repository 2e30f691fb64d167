/// <summary>
/// Empty wing equipment type that adds nothing to EWEquipmentsBase.
/// </summary>
public class EWWing : EWEquipmentsBase
{

}
