/*
 * The hero model of the inventory screen: built for a role under the preview root, on the 3D UI
 * layer, with its "EquipmentRoot" child ready for the worn items; Clean takes it away.
 */
using UnityEngine;

public class UIPlayerPreview : MonoBehaviour
{
	public Transform _previewRoot;

	GameObject _previewModal;
	public GameObject PreviewModal
	{
		get { return _previewModal; }
	}

	public void InitializePreview(int role)
	{
		Clean();
		_previewModal = CharacterAssembler.Singleton.AssembleCharacterWithoutAI(DataManager.GetRoleName(role));
		_previewModal.transform.parent = _previewRoot;
		_previewModal.transform.localPosition = Vector3.zero;
		_previewModal.transform.localRotation = Quaternion.identity;
		_previewModal.layer = LayerMask.NameToLayer("3DUI");
		AvatarController avatar = _previewModal.GetComponent<AvatarController>();
		avatar._roleId = role;
		avatar.EquipmentRoot.gameObject.layer = _previewModal.layer;
	}

	public void Clean()
	{
		if (_previewModal != null)
		{
			Destroy(_previewModal);
			_previewModal = null;
		}
	}
}
