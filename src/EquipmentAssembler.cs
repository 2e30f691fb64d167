/*
 * Puts equipment on hero models: a copy of the piece goes under the avatar's equipment root, so
 * the source object can be thrown away. Also gives the fallback icon of a missing item icon.
 */
using UnityEngine;

public class EquipmentAssembler : MonoBehaviour, IRestartable
{
    // Icon used when an item's own icon is not in the bundles.
    public string _defaultIcon = "Assets/UI/bundle/Icons/default_icon.png";

    private static EquipmentAssembler _singleton = null;
    public static EquipmentAssembler Singleton
    {
        get { return _singleton; }
    }

    void Awake()
    {
        _singleton = this;
        RestartManager.Instance.RegisterRestartable(this);
    }

    public void Restart()
    {
        _singleton = null;
    }

    public void Assemble(EWEquipmentsBase equipment, AvatarController avatar)
    {
        GameObject copy = Object.Instantiate(equipment.gameObject) as GameObject;
        copy.name = equipment.gameObject.name;
        avatar.Wear(copy.GetComponent<EWEquipmentsBase>());
    }

    public string GetDefaultIcons(string path)
    {
        return path == _defaultIcon ? null : _defaultIcon;
    }
}
