/*
 * Implements a dropped tomato that scales in elastically over 0.4 s, with its trigger enabled
 * after 0.25 s. Activate starts TomatoActive for the car and freezes this object's body. It then
 * turns each child into a physical piece blown outward with force 200 and radius 10, plays the
 * bang and destroys everything after 5 s.
 */
using UnityEngine;
using System.Collections;

public class TomatoGround : PowerUpGround
{
	public GameObject activate;
	public AudioClip bangSound;
	
	
	IEnumerator Start()
	{
		Vector3 oScale = transform.localScale;
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", oScale, "time", 0.4f, "easetype", iTween.EaseType.easeOutElastic));
		collider.enabled = false;
		
		yield return new WaitForSeconds(0.25f);
		
		collider.enabled = true;
	}

	public override PowerUpActive Activate(Car car)
	{		
		GameObject go = Instantiate(activate, transform.position, transform.rotation) as GameObject;
		
		Destroy(gameObject, 5.0f);
		
		TomatoActive active = go.GetComponent<TomatoActive>();
		active.InitPowerUp(car);
		
		collider.enabled = false;
		rigidbody.isKinematic = true;
		foreach(Transform part in transform)
		{
			part.collider.enabled = true;
			part.rigidbody.isKinematic = false;
			part.rigidbody.AddExplosionForce(200, transform.position, 10);
		}
		
		audio.Stop();
		audio.clip = bangSound;
		audio.Play();
		
		return active;
	}
}
