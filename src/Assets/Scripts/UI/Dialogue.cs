/*
 * Queues text keys with optional clips. Show opens the first entry when the window is closed, and
 * Close moves to the next one; after the last, a pending victory calls UI_Victory.Victory.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Dialogue : MonoBehaviour
{
	public TextMesh text;

	private List<string> keys = new List<string>();
	private List<AudioClip> clips = new List<AudioClip>();
	private bool victory;

	[System.NonSerialized]
	static Dialogue instance;

	public virtual void Awake()
	{
		instance = this;
		// Hidden until the first Show.
		gameObject.SetActive(false);
	}

	public static void Show(string key)
	{
		Show(key, null);
	}

	public static void Show(string key, AudioClip clip)
	{
		// Requires a Dialogue that has run Awake.
		instance.keys.Add(key);
		instance.clips.Add(clip);
		if (!IsOpen()) instance.Next();
	}

	public static void ShowVictory(string key)
	{
		instance.victory = true;
		Show(key);
	}

	public static bool IsOpen()
	{
		return instance && instance.gameObject.activeSelf;
	}

	public virtual void Next()
	{
		gameObject.SetActive(true);
		text.text = Trl.Get(keys[0]);
		if (clips[0])
		{
			audio.clip = clips[0];
			audio.Play();
		}
		// The front entry is removed after it is shown, so keys and clips stay paired.
		keys.RemoveAt(0);
		clips.RemoveAt(0);
	}

	// the close button
	public virtual void Close()
	{
		if (audio) audio.Stop();
		if (keys.Count > 0)
		{
			Next();
			return;
		}
		gameObject.SetActive(false);
		// The flag is cleared before the call so the victory runs only once.
		if (victory)
		{
			victory = false;
			UI_Victory.Victory();
		}
	}
}
