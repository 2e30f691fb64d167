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

    // The element the weapon glows with: the strongest elemental damage of the wearer's stats
    // (indexed by EW_HIT_PARAMS), shown by a child effect object; none when no element is there.
    public void TryAddEffectOnWeapon(EWWeapon weapon, float[] attackInfos)
    {
        EW_HIT_PARAMS[] elements = { EW_HIT_PARAMS.FIRE_DAMAGE, EW_HIT_PARAMS.ICE_DAMAGE, EW_HIT_PARAMS.THUNDER_DAMAGE, EW_HIT_PARAMS.POISON_DAMAGE };
        EW_HIT_PARAMS strongest = EW_HIT_PARAMS.NONE;
        foreach (EW_HIT_PARAMS element in elements)
        {
            if (attackInfos[(int)element] > 0 && (strongest == EW_HIT_PARAMS.NONE || attackInfos[(int)element] > attackInfos[(int)strongest]))
            {
                strongest = element;
            }
        }
        foreach (Transform child in weapon.transform)
        {
            if (child.name.StartsWith("WeaponEffect_"))
            {
                Destroy(child.gameObject);
            }
        }
        if (strongest != EW_HIT_PARAMS.NONE)
        {
            GameObject effect = new GameObject("WeaponEffect_" + strongest);
            effect.transform.parent = weapon.transform;
            effect.layer = weapon.gameObject.layer;
        }
    }

    public string GetDefaultIcons(string path)
    {
        return path == _defaultIcon ? null : _defaultIcon;
    }
}
