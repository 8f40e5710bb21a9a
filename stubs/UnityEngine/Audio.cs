// Stand-in for Unity's AudioClip and AudioSource: nothing is heard; a source plays for its clip's length in loop time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float seconds;
		internal AudioClip(string name, float length) { this.name = name; seconds = length; }
		public float length { get { return seconds; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool playOnAwake = true;
		float started;
		bool playing;

		public bool isPlaying
		{
			get { return playing && clip != null && Time.time < started + clip.length; }
		}

		public void Play()
		{
			playing = clip != null;
			started = Time.time;
		}
		public void Stop() { playing = false; }

		internal override void OnEngineEnable(bool on)
		{
			if (!on) playing = false;
			else if (playOnAwake && !playing) Play();
		}
	}
}
