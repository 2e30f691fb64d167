/*
 * Plays a drilling sound and switches on its particle effects at most once per enable, and each
 * enable rearms the sound and hides the effects again.
 */
using UnityEngine;

public class DrillUIEffect : MonoBehaviour {
	public string _soundName;
	public ParticleSystem[] _effects;

	private bool _soundPlayed = false;

	public void PlayStarSound() {
		if (!_soundPlayed) {
			_soundPlayed = true;
			SoundManager.Instance.PlaySoundEffect (_soundName);
			foreach (var effect in _effects) {
				effect.gameObject.SetActive (true);
			}
		}
	}


	void OnEnable() {
		_soundPlayed = false;
		foreach (var effect in _effects) {
			effect.gameObject.SetActive (false);
		}

	}

}
