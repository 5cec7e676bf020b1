// Stands in for the engine's audio: nothing is heard. A clip has a name and a length; a source
// "plays" for its clip's length in game (scaled) time, or on and on when looping; a mixer keeps
// its exposed values and remembers which snapshot it was last sent to.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		AudioClip() { }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool mute { get; set; }
		public float spatialBlend { get; set; }
		public float panStereo { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		[field: NonSerialized] public float time { get; set; }

		[NonSerialized] bool playing, paused;
		[NonSerialized] float oneShotLeft;

		public bool isPlaying => (playing && !paused) || oneShotLeft > 0;

		// A source set to play on awake starts when it becomes enabled in an active object.
		void OnEnable() { if (playOnAwake) Play(); }

		public void Play() { playing = clip != null; paused = false; time = 0; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) oneShotLeft = Math.Max(oneShotLeft, clip.length); }
		public void Stop() { playing = paused = false; time = 0; oneShotLeft = 0; }
		public void Pause() => paused = playing;

		internal override void EngineTick()
		{
			float dt = Time.deltaTime;
			oneShotLeft -= dt;
			if (!playing || paused) return;
			time += dt;
			if (clip == null || time < clip.length) return;
			if (loop) time = clip.length > 0 ? time % clip.length : 0;
			else { playing = false; time = 0; }
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public AudioMixer(string name) { this.name = name; }

		// Not engine members: what the last TransitionTo asked for.
		public AudioMixerSnapshot currentSnapshot { get; internal set; }
		public float transitionTime { get; internal set; }

		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; }
		public AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer { get; }
		public AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }

		public void TransitionTo(float timeToReach)
		{
			audioMixer.currentSnapshot = this;
			audioMixer.transitionTime = timeToReach;
		}
	}
}
