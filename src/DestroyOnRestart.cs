/*
 * Registers itself with RestartManager in Awake so that a restart destroys the whole object;
 * EnsurePresenceOn adds the component only where none exists yet.
 */
using UnityEngine;

public class DestroyOnRestart : MonoBehaviour, IRestartable {
	private void Awake() {
		RestartManager.Instance.RegisterRestartable(this);
	}
	
	public void Restart() {
		Destroy(gameObject);
	}
	
	public static void EnsurePresenceOn(GameObject obj) {
		Component[] components = obj.GetComponents<DestroyOnRestart>();
		if (components != null && components.Length > 0) {
			return;
		}
		
		obj.AddComponent<DestroyOnRestart>();
	}
}
