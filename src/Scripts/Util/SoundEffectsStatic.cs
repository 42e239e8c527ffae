/*
 * Holds the effects volume PlaySound uses and one saved copy that RestoreVolume puts back.
 */
using UnityEngine;

public static class SoundEffectsStatic
{
	public static float Volume = 1;

	static float savedVolume = 1;

	public static void SaveVolume()
	{
		savedVolume = Volume;
	}

	public static void RestoreVolume()
	{
		Volume = savedVolume;
	}
}
