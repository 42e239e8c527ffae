/*
 * A trigger entry turns off this collider and moves the entering object's root child "Pivotte"
 * each frame in its own space. After Seconds seconds, this object is destroyed.
 */
using UnityEngine;

public class CameraLookRotation : MonoBehaviour 
{
	private bool Enter;
	public  Vector3 CameraRotation;
	public  Vector3 CameraMovement;
	private Transform Point;
	public  float Seconds;
	private float TimeToDead;
	
	void Update()
	{
		if(Enter)
		{
			// Rates are multiplied by Seconds as well. For example, Seconds 2 applies four times
			// CameraRotation in total.
			Point.Rotate(CameraRotation*(Time.deltaTime*Seconds), Space.Self);
			Point.Translate(CameraMovement*(Time.deltaTime*Seconds), Space.Self);
			
			if(Time.time >= TimeToDead)
				Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider Car)
	{
		collider.enabled = false;
		Point = Car.transform.root.FindChild("Pivotte");
		TimeToDead = Time.time + Seconds;
		Enter = true;
	}
}
