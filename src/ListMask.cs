/*
 * Forwards press and release from this collider to the linked LoopList, and ignores them when none
 * is assigned.
 */
using UnityEngine;

public class ListMask : MonoBehaviour {
    public LoopList _list ;
    public BoxCollider _collider;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnPress()
    {
        if( _list != null )
        {
            _list.OnPress();
        }
    }

    private void OnRelease()
    {
        if( _list != null)
        {
            _list.OnRelease();
        }
    }
}
