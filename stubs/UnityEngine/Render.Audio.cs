// Stand-in for the Unity engine: audio (sources keep their settings and playing state; no sound is made).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		public AudioClip() { }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float time;

		bool playing;
		float startedAt; // unscaled time of the last Play, for the end of a clip that does not loop

		// Playing from Play until Stop, Pause or (when not looping) the clip's length has passed.
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && (Time.unscaledTime - startedAt) * Math.Abs(pitch) >= clip.length - time)
					playing = false;
				return playing;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			playing = true;
			startedAt = Time.unscaledTime;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		public void Pause() { playing = false; }

		// One-shot sounds leave nothing behind, since none is heard.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
