/*
 * Puts equipment on hero models: a copy of the piece goes under the avatar's equipment root, so
 * the source object can be thrown away. A weapon shows the effect of the strongest element its
 * wearer deals. Also gives the fallback icon of a missing item icon.
 */
using UnityEngine;

public class EquipmentAssembler : MonoBehaviour, IRestartable
{
    // Icon used when an item's own icon is not in the bundles.
    public string _defaultIcon = "Assets/UI/bundle/Icons/default_icon.png";
    // Weapon effect prefab of an element, by the element's damage name (fire_damage...).
    public string _weaponEffectPath = "Assets/Effects/Weapon/{0}.prefab";

    const string k_weaponEffect = "WeaponEffect";
    static readonly EW_HIT_PARAMS[] k_elements = { EW_HIT_PARAMS.FIRE_DAMAGE, EW_HIT_PARAMS.ICE_DAMAGE, EW_HIT_PARAMS.THUNDER_DAMAGE, EW_HIT_PARAMS.POISON_DAMAGE };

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

    /// <summary>
    /// attackInfos holds the wearer's attributes by EW_HIT_PARAMS; with no elemental damage the
    /// weapon shows no effect.
    /// </summary>
    public void TryAddEffectOnWeapon(EWWeapon weapon, float[] attackInfos)
    {
        Transform old = weapon.transform.FindChild(k_weaponEffect);
        if (old != null)
        {
            old.parent = null;
            Destroy(old.gameObject);
        }

        EW_HIT_PARAMS strongest = EW_HIT_PARAMS.NONE;
        float strongestValue = 0f;
        foreach (EW_HIT_PARAMS element in k_elements)
        {
            if (attackInfos[(int)element] > strongestValue)
            {
                strongest = element;
                strongestValue = attackInfos[(int)element];
            }
        }
        if (strongest == EW_HIT_PARAMS.NONE)
        {
            return;
        }

        GameObject prefab = Zenmetor.AssetBundles.AssetBundles.Load(string.Format(_weaponEffectPath, strongest.ToString().ToLower())) as GameObject;
        if (prefab == null)
        {
            return;
        }
        GameObject effect = Object.Instantiate(prefab) as GameObject;
        effect.name = k_weaponEffect;
        effect.transform.parent = weapon.transform;
        effect.transform.localPosition = Vector3.zero;
    }

    public string GetDefaultIcons(string path)
    {
        return path == _defaultIcon ? null : _defaultIcon;
    }
}
