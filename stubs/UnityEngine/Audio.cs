// Stand-in for the engine's audio: clips with a length, and sources that play a clip for its length (nothing is heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public bool isReadyToPlay = true;
	}

	/// <summary>A source's time runs on in real time (times pitch) while it plays; at the clip's end it stops, or starts over when looping.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time, maxDistance = 500f;
		public bool loop, playOnAwake = true;
		bool playing, paused;
		float lastRealtime;

		public bool isPlaying { get { return playing; } }

		/// <summary>Plays from the start, or on from where Pause left it.</summary>
		public void Play()
		{
			if (!paused) time = 0f;
			playing = true; paused = false;
			lastRealtime = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; paused = false; time = 0f; }

		public void Pause() { if (playing) { playing = false; paused = true; } }

		void OnEnable() { if (playOnAwake && clip != null) Play(); }

		void OnDisable() { Stop(); }

		void Update()
		{
			if (!playing) return;
			time += (Time.realtimeSinceStartup - lastRealtime) * pitch;
			lastRealtime = Time.realtimeSinceStartup;
			float length = clip != null ? clip.length : 0f;
			if (time < length) return;
			if (loop && length > 0f) time %= length;
			else Stop();
		}
	}
}
