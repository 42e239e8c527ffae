// Stand-in of the Unity engine (UnityEngine): legacy animation, clips played by name and timed by Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		private float m_Length = 1f;
		private WrapMode m_WrapMode;

		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; m_Length = length; }
		public float length { get { return m_Length; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
	}

	public sealed class Animation : Behaviour
	{
		private class Track
		{
			public string name;
			public AnimationClip clip;
			public bool on;
			public float since, stopAt = float.PositiveInfinity;
		}

		private WrapMode m_WrapMode;
		private List<Track> tracks = new List<Track>();
		private List<string> queue = new List<string>();

		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			Track t = Find(newName);
			if (t == null) tracks.Add(t = new Track { name = newName });
			t.clip = clip;
		}
		public AnimationClip GetClip(string name) { Track t = Find(name); return t == null ? null : t.clip; }

		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			Tick();
			Track t = Find(animation);
			if (t == null) return;
			queue.Clear();
			float now = Time.time;
			foreach (Track o in tracks)
				if (o != t && o.on)
				{
					if (fadeLength > 0f) o.stopAt = Mathf.Min(o.stopAt, now + fadeLength);
					else Halt(o);
				}
			if (!t.on) { t.on = true; t.since = now; }
			t.stopAt = float.PositiveInfinity;
		}
		public void PlayQueued(string animation)
		{
			if (Find(animation) == null) return;
			queue.Add(animation);
			Tick();
		}
		public bool IsPlaying(string name) { Tick(); Track t = Find(name); return t != null && t.on; }
		public bool isPlaying { get { Tick(); return tracks.Exists(t => t.on); } }

		private Track Find(string name) { return tracks.Find(t => t.name == name); }
		private static void Halt(Track t) { t.on = false; t.stopAt = float.PositiveInfinity; }
		private float End(Track t)
		{
			WrapMode w = t.clip.wrapMode != WrapMode.Default ? t.clip.wrapMode : m_WrapMode;
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return t.stopAt;
			return Mathf.Min(t.stopAt, t.since + t.clip.length);
		}
		private void Tick()
		{
			float now = Time.time;
			while (true)
			{
				float last = float.NegativeInfinity;
				bool busy = false;
				foreach (Track t in tracks)
				{
					if (!t.on) continue;
					float end = End(t);
					if (end <= now) { Halt(t); last = Mathf.Max(last, end); }
					else busy = true;
				}
				if (busy || queue.Count == 0) return;
				Track q = Find(queue[0]);
				queue.RemoveAt(0);
				q.on = true;
				q.since = float.IsNegativeInfinity(last) ? now : last;
			}
		}
	}
}
