/*
 * Copies chosen camera settings onto a KCCamera: Override applies each value only when its
 * matching affect flag is set, so unflagged settings keep whatever the camera already had.
 */
using UnityEngine;

public class KCCameraOverrider : MonoBehaviour {

	public bool	    affectDistance;
	public float	distance;

	public bool	    affectFOV;
	public float	fov;

	public bool     affectBirdView;
	public float    birdView;

    public bool     affectHeightOffset;
    public float    heightOffset;

	public bool     affectDefaultTarget2Position;
	public Vector3  defaultTarget2Position;


	public KCCameraOverrider() {
	}
	
	public void Override(KCCamera cc) {
		// A null camera makes the call do nothing, so callers need no check of their own.
		if (cc != null) {
			if (affectDistance) {
				cc._distance = distance;
			}
			
			if (affectFOV) {
				cc.fieldOfView = fov;
			}
            
            if (affectBirdView) {
                cc._birdView = birdView;
            }

            if (affectHeightOffset) {
                cc.heightOffset = heightOffset;
            }

            if (affectDefaultTarget2Position) {
                cc.defaultTarget2Position = defaultTarget2Position;
            }
		}
	}
}
