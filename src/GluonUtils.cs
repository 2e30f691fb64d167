using System.Collections.Generic;
using zenmetor.Telbeto;

/// <summary>
/// Builds the player attribute lists that are saved to Gluon.
/// </summary>
public static class GluonUtils
{
    public static void CreatePlayerAttribute(string name, object value, List<PlayerAttribute> attributes)
    {
        attributes.Add(new PlayerAttribute(name, value));
    }
}
