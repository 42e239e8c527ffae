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
		
		Vector3 vTeste = transform.localEulerAngles;
					
		if(vTeste.x < 180)
		{
			if(vTeste.x > 50)
			{
				vTeste.x = 50;
			}
			
			com.z = vTeste.x * -0.05f;
		}
		else
		{
			if(vTeste.x < 310)
			{
				vTeste.x = 310;
			}
				
			com.z = (360-vTeste.x) *0.05f;
		}
		
		if(vTeste.z < 180)
		{
			if(vTeste.z > 50)
			{
				vTeste.z = 50;
			}
				
			com.x = vTeste.z*0.005f;
		}
		else
		{
			if(vTeste.z < 310)
			{
				vTeste.z = 310;
			}
			com.x = -(360-vTeste.z)*0.005f;
			
		}
		
		transform.localEulerAngles = vTeste;
		 
		rigidbody.centerOfMass = com;
	}
}
