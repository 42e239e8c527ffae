/*
 * After race start, each physics step clamps the car's local pitch and roll to at most 50 degrees
 * from level. It also moves the rigidbody's center of mass against the tilt.
 */
using UnityEngine;

[RequireComponent (typeof ( Rigidbody ))]
public class ConservationOfAngularMomentum : MonoBehaviour {
	
	private Vector3 com = Vector3.zero;
	
	void Awake()
	{
		GM.Start += StartRace;
		this.enabled = false;
	}
	
	
	void OnDestroy()
	{
		GM.Start -= StartRace;	
	}
	
	
	void StartRace()
	{
		this.enabled = true;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		
		Vector3 angles = transform.localEulerAngles;
					
		if(angles.x < 180)
		{
			if(angles.x > 50)
			{
				angles.x = 50;
			}
			
			// Example: pitch 20 gives com.z -1, and pitch 340 gives (360-340) × 0.05 = 1. Roll
			// uses a factor of 0.005 instead.
			com.z = angles.x * -0.05f;
		}
		else
		{
			if(angles.x < 310)
			{
				angles.x = 310;
			}
				
			com.z = (360-angles.x) *0.05f;
		}
		
		if(angles.z < 180)
		{
			if(angles.z > 50)
			{
				angles.z = 50;
			}
				
			com.x = angles.z*0.005f;
		}
		else
		{
			if(angles.z < 310)
			{
				angles.z = 310;
			}
			com.x = -(360-angles.z)*0.005f;
			
		}
		
		transform.localEulerAngles = angles;
		 
		rigidbody.centerOfMass = com;
	}
}
