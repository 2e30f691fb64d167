/*
 * Replaces the gate's placeholder children with a gate model loaded from a content bundle when it
 * wakes, and removes every child again on deactivation.
 */
using Zenmetor.AssetBundles;
using UnityEngine;

public class LockGate : AirGate
{
    #region AirGate methods
    protected override void Awake()
    {
        // Destroy is deferred to the end of the frame, and the new gate is attached only after
        // this loop, so the loaded gate is never caught here.
        foreach (Transform _t in gameObject.transform)
        {
            Destroy(_t.gameObject);
        }
        CreateGates();
    }

    protected override void CreateGates()
    {
        //게이트 생성.
        Object _load0 = AssetBundles.Load(_gateForGame, typeof(GameObject));
        GameObject _load = (Instantiate(_load0) as GameObject);
        if (_load != null)
        {
            Transform _gate = _load.transform;
            _gate.parent = gameObject.transform;
            _gate.localPosition = Vector3.zero;
            _gate.localRotation = Quaternion.identity;

            BoxCollider _baseCollider = gameObject.GetComponent<BoxCollider>();

            if (null != _baseCollider)
            {
                // The model takes the collider's size as its local scale, so a collider of size
                // (2, 3, 1) stretches it to 2×3×1. The collider is then switched off.
                _gate.localScale = _baseCollider.size;

                //기본 콜라이더도 끈다.
                _baseCollider.enabled = false;
            }
        }
    }

    public override void Deactive()
    {
        //기존 오브젝트 제거.
        foreach (Transform _t in gameObject.transform)
        {
            Destroy(_t.gameObject);
        }
    }
    #endregion
}
