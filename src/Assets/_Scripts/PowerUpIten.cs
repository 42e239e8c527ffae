/*
 * Picks a random power index in the range 0 to GM.powerUps.Length, excluding the upper bound, and
 * destroys itself when a layer 8 object touches it.
 */
using UnityEngine;

public class PowerUpIten : MonoBehaviour
{
	[HideInInspector]
	public int power;
	
	void Start()
	{
		power = Random.Range(0, GM.powerUps.Length);
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 8)
		{
			Destroy(gameObject);
		}
	}
}
