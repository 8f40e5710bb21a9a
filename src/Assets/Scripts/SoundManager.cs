/*
 * Loads the clip named after the effect and plays it on the object's AudioSource, adding one if
 * needed; none, a null object or a missing clip does nothing.
 */
using UnityEngine;

// Sound effects: Resources/Sounds/<eSoundFX name>, played by the object's AudioSource.
public class SoundManager {
	public static void Play(eSoundFX fx, GameObject go) {
		if (fx == eSoundFX.none || !go)
			return;
		AudioClip clip = Resources.Load("Sounds/" + fx) as AudioClip;
		if (!clip)
			return;
		AudioSource source = go.GetComponent(typeof(AudioSource)) as AudioSource;
		if (!source)
			source = go.AddComponent(typeof(AudioSource)) as AudioSource;
		source.clip = clip;
		source.Play();
	}
}
