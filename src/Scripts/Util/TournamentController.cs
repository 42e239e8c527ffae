/*
 * Keeps the first instance alive across scene loads, and any later instance destroys itself.
 */
using UnityEngine;

public class TournamentController : MonoBehaviour {
	private static bool Exist;
	void Awake () {
		if(!Exist)
		{
			Exist = true;
			DontDestroyOnLoad(this.gameObject);
		}else
		Destroy(this.gameObject);
	}
}
