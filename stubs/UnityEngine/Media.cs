// Stand-in for Unity's audio, animation, particles, video and timeline types: plain state only. Playing
// flags, parameters and triggers are recorded; clip lengths are set by the host. A playing AudioSource's time
// runs with the frames (real time, by its pitch), and a clip that doesn't loop stops at its length.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>Every clip this source was asked to play, in order.</summary>
		public readonly List<AudioClip> Played = new List<AudioClip>();

		public void Play() { isPlaying = true; time = 0; Played.Add(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { Played.Add(oneShot); }
		/// <summary>
		/// Does nothing in this stub: no sound plays and nothing is added to Played, whereas Unity
		/// creates a temporary object with an AudioSource that plays the clip at that position and
		/// then destroys itself.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }

		internal void Advance(float seconds)
		{
			if (!isPlaying || !enabled || clip == null) return;
			time += seconds * pitch;
			if (time < clip.length) return;
			if (loop) time -= clip.length;
			else { isPlaying = false; time = 0; }
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class AnimationClip : Object { }

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		/// <summary>Every trigger set, in order.</summary>
		public readonly List<string> Triggers = new List<string>();
		/// <summary>Host setting: the name of the clip playing on layer 0.</summary>
		public string CurrentClip { get; set; } = "Idle";
		public AnimatorCullingMode cullingMode { get; set; }

		public void SetTrigger(string name) => Triggers.Add(name);
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
		/// <summary>
		/// The layer index is ignored here, and the result always holds exactly one entry named by
		/// CurrentClip; Unity reports the clips actually playing on the requested layer.
		/// </summary>
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
			new[] { new AnimatorClipInfo { clip = new AnimationClip { name = CurrentClip } } };
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			internal ParticleSystem system;
			public float simulationSpeed { get => system.speed; set => system.speed = value; }
			public float duration => system.duration;
		}

		float speed = 1f;
		public float duration { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public MainModule main => new MainModule { system = this };
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}

namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		public double length { get; set; }
	}

	public class VideoPlayer : Behaviour
	{
		public VideoClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		/// <summary>
		/// Both track methods are empty in this stub, so no audio track is switched or routed to a
		/// source, as Unity's VideoPlayer would do.
		/// </summary>
		public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
	}
}

namespace UnityEngine.Playables
{
	public struct PlayableBinding
	{
		public Object sourceObject { get; set; }
	}

	public class PlayableAsset : Object
	{
		public readonly List<PlayableBinding> Bindings = new List<PlayableBinding>();
		public IEnumerable<PlayableBinding> outputs => Bindings;
	}

	public class PlayableDirector : Behaviour
	{
		readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
		public PlayableAsset playableAsset { get; set; } = new PlayableAsset();
		public bool playing { get; private set; }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public Object GetGenericBinding(Object key) => key != null && bindings.TryGetValue(key, out Object v) ? v : null;
		public void SetGenericBinding(Object key, Object value) => bindings[key] = value;
	}
}
