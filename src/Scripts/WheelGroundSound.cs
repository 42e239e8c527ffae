/*
 * Plays a ground-contact sound matched to the surface under a wheel. The hit collider's tag picks
 * a ground type. A change of type swaps in the matching GM clip and restarts playback; the same
 * type resumes play if it had stopped. Leaving the ground pauses the sound.
 */
using UnityEngine;

[RequireComponent(typeof(WheelSincronize), typeof(AudioSource))]
public class WheelGroundSound : MonoBehaviour {

	private WheelSincronize wheel;
	/// <summary>
	/// Starting at none makes the first recognized surface count as a change.
	/// </summary>
	private Ground last = Ground.none;
	
	void Awake ()
	{
		wheel = GetComponent<WheelSincronize>();
	}

	void Update () {
		
		if(wheel.groundHit) {
			// Unknown tags keep the previous ground type, so the current clip continues.
			Ground current = last;
			switch(wheel.CorrespondingGroundHit.collider.tag) {
			case "RM":
				current = Ground.metal;
				break;
			case "RA":
				current = Ground.asphalt;
				break;
			case "RD":
				current = Ground.dirt;
				break;
			case "RW":
				current = Ground.wood;
				break;
			case "WR":
				current = Ground.water;
				break;
			}
			
			if(last != current) {
				audio.Stop();
				last = current;
				switch(last) {
				case Ground.metal:
					audio.clip = GM.groundClipMetal;
					break;
				case Ground.asphalt:
					audio.clip = GM.groundClipAsphalt;
					break;
				case Ground.dirt:
					audio.clip = GM.groundClipDirt;
					break;
				case Ground.wood:
					audio.clip = GM.groundClipWood;
					break;
				case Ground.water:
					audio.clip = GM.groundClipWater;
					break;
				}
				// GM clips may be null, in which case nothing plays.
				if(audio.clip != null) {
					audio.Play();
				}
			}
			else if(!audio.isPlaying && audio.clip != null) {
				audio.Play();
			}
		}
		else if(audio.isPlaying) {
			// Pause rather than Stop, so the clip continues where it left off on landing.
			audio.Pause();
		}
	}
	
	enum Ground {dirt, water, asphalt, wood, metal, none}
}
