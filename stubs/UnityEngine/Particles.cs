// Stand-in of the Unity engine (UnityEngine): particle systems and legacy emitters, as plain state timed by Time.time.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only stores play state timed by Time.time; no particles are spawned, moved or drawn, unlike
	/// Unity's ParticleSystem.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		private bool m_Loop = true;
		private float m_Duration = 5f, m_StartLifetime = 5f;
		private bool playing;
		private float since;

		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float duration { get { return m_Duration; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public bool isPlaying { get { return playing && (m_Loop || Time.time - since < m_Duration + m_StartLifetime); } }

		public void Play(bool withChildren = true)
		{
			if (!isPlaying) { playing = true; since = Time.time; }
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
		}
		public void Stop(bool withChildren = true)
		{
			playing = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false);
		}
	}

	public sealed class ParticleEmitter : Component
	{
		private bool m_Emit = true;
		private float m_MinEnergy = 3f, m_MaxEnergy = 3f, m_MinEmission = 50f, m_MaxEmission = 50f;
		private float[] deaths = new float[0];

		public bool emit { get { return m_Emit; } set { m_Emit = value; } }
		public float minEnergy { get { return m_MinEnergy; } set { m_MinEnergy = value; } }
		public float maxEnergy { get { return m_MaxEnergy; } set { m_MaxEnergy = value; } }
		public float minEmission { get { return m_MinEmission; } set { m_MinEmission = value; } }
		public float maxEmission { get { return m_MaxEmission; } set { m_MaxEmission = value; } }
		public int particleCount { get { return Array.FindAll(deaths, d => d > Time.time).Length; } }

		public void Emit()
		{
			float now = Time.time;
			int n = Mathf.RoundToInt(Random.Range(m_MinEmission, m_MaxEmission));
			float[] alive = Array.FindAll(deaths, d => d > now);
			float[] next = new float[alive.Length + n];
			alive.CopyTo(next, 0);
			for (int i = alive.Length; i < next.Length; i++) next[i] = now + Random.Range(m_MinEnergy, m_MaxEnergy);
			deaths = next;
		}
	}
}
