/*
 * Copies chosen camera settings onto a RALNOFENCamera in one step. Each affect flag gates one value,
 * and unflagged values keep what the camera already had.
 */
using UnityEngine;

public class RALNOFENCameraOverrider : MonoBehaviour
{
	public bool affectDistance;
	public bool affectFOV;
	public bool affectAngleX;
	public bool affectAngleY;
	public bool affectLookOffset;	
	public float distance;
	public float fov;
	public Vector2 angle;
	public Vector3 lookOffset;
	
	public void Override(RALNOFENCamera cc)
	{
		if(cc!=null)
		{
			if(affectDistance)
				cc.camDistance = distance;
			if(affectFOV)
				cc.fieldOfView = fov;
			if(affectAngleX)
				cc.camAngle.x = angle.x;
			if(affectAngleY)
				cc.camAngle.y = angle.y;			
			if(affectLookOffset)
				cc.lookOffset = lookOffset;
		}
	}
}
