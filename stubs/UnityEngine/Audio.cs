// Stand-in for Unity's AudioClip and AudioSource: no sound; a source records what it is told and counts as
// playing from Play until Stop, or until its clip's length has passed when it does not loop.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		bool m_bPlaying;
		float m_fStartTime;

		public bool isPlaying
		{
			get
			{
				if (!m_bPlaying || loop || clip == null) return m_bPlaying;
				return Time.time - m_fStartTime < clip.length;
			}
		}

		/// <summary>Like Unity, a disabled or inactive source does not play.</summary>
		public void Play()
		{
			if (!isActiveAndEnabled) return;
			m_bPlaying = true;
			m_fStartTime = Time.time;
		}

		public void Stop() { m_bPlaying = false; }
	}
}
