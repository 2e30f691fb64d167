/*
 * A hero model's look: which role it shows, the equipment worn under its "EquipmentRoot" child,
 * whether its meshes are drawn, and the pose of its current animation.
 */
using UnityEngine;

public class AvatarController : MonoBehaviour
{
    /// <summary>
    /// Which animation state machine an animation switch goes to.
    /// </summary>
    public enum AnimType
    {
        Normal,
        Move,
    }

    public string _instLabel;
    public string _ownerId;
    public int _roleId;

    private Transform _equipmentRoot;

    public Transform EquipmentRoot
    {
        get
        {
            if (_equipmentRoot == null)
            {
                _equipmentRoot = transform.FindChild("EquipmentRoot");
                if (_equipmentRoot == null)
                {
                    GameObject root = new GameObject("EquipmentRoot");
                    root.transform.parent = transform;
                    _equipmentRoot = root.transform;
                }
            }
            return _equipmentRoot;
        }
    }

    public void Init(string instLabel, string ownerId, int roleId)
    {
        _instLabel = instLabel;
        _ownerId = ownerId;
        _roleId = roleId;
    }

    /// <summary>
    /// Wears the piece: a piece worn under the same name is taken off first.
    /// </summary>
    public void Wear(EWEquipmentsBase equipment)
    {
        Transform worn = EquipmentRoot.FindChild(equipment.name);
        if (worn != null)
        {
            Destroy(worn.gameObject);
            worn.parent = null;
        }
        equipment.transform.parent = EquipmentRoot;
        equipment.transform.localPosition = Vector3.zero;
        equipment.transform.localRotation = Quaternion.identity;
    }

    public void RemoveWeapons()
    {
        foreach (EWWeapon weapon in EquipmentRoot.GetComponentsInChildren<EWWeapon>())
        {
            weapon.transform.parent = null;
            Destroy(weapon.gameObject);
        }
    }

    /// <summary>
    /// Wears every piece held by the given root (a preview's equipment) in place of the current
    /// ones.
    /// </summary>
    public void RefreshEquipments(Transform equipmentRoot)
    {
        if (equipmentRoot == EquipmentRoot)
        {
            return;
        }
        foreach (EWEquipmentsBase equipment in equipmentRoot.GetComponentsInChildren<EWEquipmentsBase>())
        {
            Wear(equipment);
        }
    }

    public void ChangeMeshRenderers(bool visible)
    {
        foreach (Renderer meshRenderer in GetComponentsInChildren<Renderer>())
        {
            meshRenderer.enabled = visible;
        }
    }

    public void SetAnimationAtPercent(float percent)
    {
        Animation anim = GetComponent<Animation>();
        if (anim != null && anim.clip != null)
        {
            anim[anim.clip.name].normalizedTime = percent;
            anim.Sample();
        }
    }

    /// <summary>
    /// The fade of a dying character: its meshes stop being drawn.
    /// </summary>
    public void PlayDyingEffect()
    {
        ChangeMeshRenderers(false);
    }
}
