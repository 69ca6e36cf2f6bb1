// Stand-in for UnityEngine's AudioSource and AudioClip: no sound is made; a source tracks what it plays and for how long.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Placeholder clips last 30 seconds.</summary>
		public float length = 30;
	}

	public class AudioSource : Behaviour
	{
		static readonly List<AudioSource> playing = new List<AudioSource>();
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public float time;
		bool isplaying;
		bool paused;
		/// <summary>Stand-in only: the last clip given to PlayOneShot.</summary>
		public AudioClip lastOneShot;

		public bool isPlaying { get { return isplaying && !destroyed; } }
		public void Play()
		{
			if (clip == null) return;
			if (!paused) time = 0;
			paused = false;
			isplaying = true;
			if (!playing.Contains(this)) playing.Add(this);
		}
		public void Stop() { isplaying = false; paused = false; time = 0; playing.Remove(this); }
		public void Pause() { if (isplaying) { isplaying = false; paused = true; playing.Remove(this); } }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }

		internal static void Advance(float dt)
		{
			foreach (AudioSource s in playing.ToArray())
			{
				if (s.destroyed) { playing.Remove(s); continue; }
				s.time += dt * s.pitch;
				if (s.clip != null && s.time >= s.clip.length)
				{
					if (s.loop) s.time -= s.clip.length;
					else s.Stop();
				}
			}
		}
	}
}
