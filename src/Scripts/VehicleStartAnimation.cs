/*
 * Rocks a car before the race by alternating its rigidbody center of mass between a rear and a
 * front offset every 0.4 to 1 seconds. Update eases toward the current offset at rate 10 or 2.
 * When GM.Start fires, it stops the coroutine and removes itself, leaving whatever center of mass
 * was reached.
 */
using UnityEngine;
using System.Collections;

public class VehicleStartAnimation : MonoBehaviour {
	
	private Vector3 center;
	
	private float speed;

	void Awake ()
	{
		GM.Start+=StartTrack;
	}
	
	void StartTrack () {
		StopAllCoroutines();
		Destroy(this);
	}
	
	void OnDestroy () {
		GM.Start-=StartTrack;
	}
	
	IEnumerator Start (){
		while(true) {
			center = new Vector3(0, 0, -0.08f);
			speed = 10;
			yield return new WaitForSeconds(Random.Range(0.4f, 1f));
			center = new Vector3(0, 0, 0.04f);
			speed = 2;
			yield return new WaitForSeconds(Random.Range(0.4f, 1f));
		}
	}
	
	void Update () {
		rigidbody.centerOfMass = Vector3.Lerp(rigidbody.centerOfMass, center, Time.deltaTime * speed);
	}
}
