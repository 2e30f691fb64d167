/*
 * Decides once in Awake: the whole object is destroyed when qualityLevel exceeds the device level,
 * otherwise only this component goes.
 */
using UnityEngine;

public class QualityDependentRemover : MonoBehaviour {

	public int qualityLevel;

	public QualityDependentRemover() {
	}
	
	// Use this for initialization
	void Awake () {
        int deviceLevel = GameSettings.Instance.LODSettings.GetDeviceLevel();
        if( qualityLevel > deviceLevel ) {
            Destroy( gameObject );
        } else {
            Destroy( this );
        }
	}
}
