/*
 * Plays a unit's voice clip on its AudioSource, adding one if needed. busyUntil blocks any new
 * voice until the last clip has ended, and hidden units stay silent.
 */
using UnityEngine;
using System.Collections;

// Unit voices: Resources/Voices/<race>_<voiceProfileNum>_<eVO name>, one voice at a time.
public class VoiceManager {
	static float busyUntil;

	public static void Play(Unit u, eVO vo) {
		// Skips the call while another voice is still playing.
		if (!u || !u.IsVisible() || Time.time < busyUntil)
			return;
		AudioClip clip = Resources.Load("Voices/" + u.race + "_" + u.voiceProfileNum + "_" + vo) as AudioClip;
		if (!clip)
			return;
		AudioSource source = u.GetComponent(typeof(AudioSource)) as AudioSource;
		if (!source)
			source = u.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		source.clip = clip;
		source.Play();
		// Blocks new voices for the length of this clip.
		busyUntil = Time.time + clip.length;
	}

	public static void PlayDelayed(Unit u, eVO vo, float delay) {
		// The coroutine runs on the unit, so the unit must be active in the scene.
		if (u && u.gameObject.activeInHierarchy)
			u.StartCoroutine(Delayed(u, vo, delay));
	}

	static IEnumerator Delayed(Unit u, eVO vo, float delay) {
		yield return new WaitForSeconds(delay);
		Play(u, vo);
	}
}
