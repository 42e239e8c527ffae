/*
 * Plays a clip loaded by name from Resources as a one-shot at SoundEffectsStatic.Volume. It plays
 * through one hidden AudioSource, made on first use and kept across scene loads. A name with no
 * clip does nothing.
 */
using UnityEngine;

public static class PlaySound
{
	static AudioSource source;

	public static void Play(string name)
	{
		AudioClip clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
		if (clip == null)
			return;

		if (source == null)
		{
			GameObject go = new GameObject("PlaySound");
			go.hideFlags = HideFlags.HideInHierarchy;
			Object.DontDestroyOnLoad(go);
			source = go.AddComponent<AudioSource>();
		}
		source.PlayOneShot(clip, SoundEffectsStatic.Volume);
	}
}
