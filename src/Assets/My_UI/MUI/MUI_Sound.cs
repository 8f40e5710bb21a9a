/*
 * Plays UI sounds from one object that is instantiated from Resources on first use and kept across
 * level loads. The eSoundMUI value indexes clips, so the clip order must follow the enum.
 */
using UnityEngine;

[System.Serializable]
public class MUI_Sound : MonoBehaviour
{
	public AudioClip[] clips; // one per eSoundMUI, set in the inspector

	[System.NonSerialized]
	static MUI_Sound instance;

	public static void Play(eSoundMUI snd)
	{
		if (!instance)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load("_PARAMETERS/MUI_Sound") as GameObject);
			DontDestroyOnLoad(go);
			instance = (MUI_Sound)go.GetComponent(typeof(MUI_Sound));
		}
		instance.audio.clip = instance.clips[(int)snd];
		instance.audio.Play();
	}
}
