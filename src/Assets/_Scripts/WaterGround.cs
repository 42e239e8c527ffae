/*
 * Implements a dropped water hazard whose trigger turns on 0.25 s after it spawns. Contact with
 * layer 19 destroys it, and contact with layer 8 turns its collider off. Activate spawns the
 * active prefab, starts WaterActive for the car, hides this object and destroys it after 0.2 s.
 */
using UnityEngine;
using System.Collections;

public class WaterGround : PowerUpGround
{
	public GameObject activate;
	
	IEnumerator Start()
	{
		collider.enabled = false;
		
		yield return new WaitForSeconds(0.25f);
		
		collider.enabled = true;
	}

	void OnTriggerEnter(Collider coll)
	{
		if(coll.gameObject.layer == 19)
		{
			Destroy(gameObject);
		}
		
		if(coll.gameObject.layer != 8)
			return;
		
		collider.enabled = false;
	}
	
	public override PowerUpActive Activate(Car car)
	{		
		GameObject go = Instantiate(activate, transform.position, transform.rotation) as GameObject;
		
		Destroy(gameObject, 0.2f);
		
		renderer.enabled = false;
		collider.enabled = false;
		
		WaterActive active = go.GetComponent<WaterActive>();
		active.InitPowerUp(car);
		
		audio.Play();
		
		return active;
	}	
}
