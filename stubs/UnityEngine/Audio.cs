// Stand-in of the Unity engine (UnityEngine): audio sources, clips and the listener, as plain state timed by Time.time.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private float m_Length = 1f;

		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; m_Length = length; }
		public float length { get { return m_Length; } }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private float m_Volume = 1f, m_Pitch = 1f;
		private bool m_Loop;
		private bool playing, seeked;
		private float position, since;
		private float oneShotUntil = float.NegativeInfinity;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float pitch
		{
			get { return m_Pitch; }
			set { Advance(); m_Pitch = value; }
		}
		public float time
		{
			get
			{
				Advance();
				return m_Loop && m_Clip != null && m_Clip.length > 0f ? position % m_Clip.length : position;
			}
			set { Advance(); position = value; seeked = true; }
		}
		public bool isPlaying
		{
			get
			{
				Advance();
				return (playing || Time.time < oneShotUntil) && isActiveAndEnabled;
			}
		}

		private void Advance()
		{
			float now = Time.time;
			if (playing)
			{
				position += (now - since) * Mathf.Abs(m_Pitch);
				if (!m_Loop && (m_Clip == null || position >= m_Clip.length)) { playing = false; position = 0f; }
			}
			since = now;
		}

		public void Play()
		{
			Advance();
			if (m_Clip == null) return;
			if (playing && !seeked) position = 0f;
			playing = true;
			seeked = false;
		}
		public void Pause() { Advance(); playing = false; }
		public void Stop() { playing = false; seeked = false; position = 0f; oneShotUntil = float.NegativeInfinity; }
		/// <summary>
		/// volumeScale is ignored here, while Unity scales the one-shot's loudness by it; only how
		/// long the source counts as playing is kept.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null) return;
			oneShotUntil = Mathf.Max(oneShotUntil, Time.time + clip.length / Mathf.Abs(m_Pitch));
		}
	}
}
