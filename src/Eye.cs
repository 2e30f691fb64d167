/*
 * Removes its whole GameObject when GetDeviceLevel is below 2; otherwise removes only this
 * component.
 */
using UnityEngine;

public class Eye : MonoBehaviour {

	void Awake(){
        int deviceLevel = GameSettings.Instance.LODSettings.GetDeviceLevel();
        if (deviceLevel < 2)
        {
            Destroy(gameObject);
        } else
        {
            Destroy(this);
        }
    }

}
