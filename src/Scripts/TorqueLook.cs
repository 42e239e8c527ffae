/*
 * Turns the car body with physics torque toward a desired direction. Each FixedUpdate damps
 * angular velocity and scales a force by how many wheels touch the ground. For AI the direction
 * points toward an AITarget plus separation from cars within 5 units; for the player it blends the
 * input direction from GM.SetWheelRotation with the target, weighted by speed. The cross product
 * of forward and that direction feeds a proportional controller, and a clamped steering angle is
 * published. SetAI swaps the heading gain and GM subscriptions; SetCamera keeps it enabled only
 * for camera 0.
 */
using UnityEngine;

public class TorqueLook : MonoBehaviour {
	
	/// <summary>
	/// With all gains zero, this controller returns zero torque.
	/// </summary>
	private VectorPid angularVelocityController = new VectorPid(0.0f, 0, 0);
	private VectorPid headingController = new VectorPid(60.0f, 0, 0);
	
	private Vector3 direction;
	
	private Vector3 backDir;
	
	[HideInInspector]
	public float angle;
	
	private WheelCollider flWheel, frWheel, blWheel, brWheel;
	private float force;
	private Car car;
	private AITarget aiTarget;
	
	void Awake () {
		GM.Start+=StartRunning;
		car = GetComponent<Car>();
		flWheel = car.flWheel;
		frWheel = car.frWheel;
		blWheel = car.blWheel;
		brWheel = car.brWheel;
		car.SetAICallBack+=SetAI;
	}
	
	void SetAI (bool ai)
	{
		if(ai) {
			GM.SetCamera-=SetCamera;
			GM.SetWheelRotation-=SetWheelRotation;
			headingController = new VectorPid(80f, 0f, 0);
		}
		else {
			GM.SetCamera+=SetCamera;
			GM.SetWheelRotation+=SetWheelRotation;
			headingController = new VectorPid(35.0f, 0, 0);
		}
	}
	
	void Start () {

		GM.SetWheelRotation(direction = transform.forward);
		
		// A small force applies before the race; StartRunning raises it when GM.Start fires.
		force = 0.01f;
	}
	
	void OnDestroy () {
		GM.SetCamera-=SetCamera;
		GM.SetWheelRotation-=SetWheelRotation;
		GM.Start-=StartRunning;
		car.SetAICallBack-=SetAI;
	}
	
	void StartRunning ()
	{
		force = car.torqueLookForce * 0.25f;
	}
	
	void FixedUpdate () {

		Vector3 errorVector = rigidbody.angularVelocity * -1;
		
		Vector3 torqueVector = angularVelocityController.Update(errorVector, Time.fixedDeltaTime);
		rigidbody.AddRelativeTorque(torqueVector);
		
		float groundForce = 0f;

		if(blWheel.isGrounded) {
			groundForce+=force;
		}
		if(brWheel.isGrounded) {
			groundForce+=force;
		}
		if(flWheel.isGrounded) {
			groundForce+=force;
		}
		if(frWheel.isGrounded) {
			groundForce+=force;
		}
		// With every wheel airborne, half the force still applies.
		if(groundForce == 0) {
			groundForce = force * 0.5f;
		}
		else if(groundForce < force * 0.51) {
			groundForce = 0f;
		}
		
		if(car.AI) {
			
			if(aiTarget == null) {
				car.aiTarget = aiTarget = AITarget.Create(GM.mainPath, transform);
			}
			
			direction = Vector3.Normalize(aiTarget.transform.position - transform.position)*1f;
			int neighbours = 0;
			Vector3 dir = Vector3.zero;
			// Each car within 5 units pushes away, weighted by the cube of 5 minus the distance. A
			// car 3 units away weights its offset by 8. The mean push is scaled by 0.01 and added
			// to the target direction.
			foreach(Car c in GM.cars) {
				if(c == car) continue;
				float dist = Vector3.Distance(transform.position, c.transform.position);
				if(dist > 5f) continue;
				dist = 5f - dist;
				dir+= (transform.position - c.transform.position) * dist*dist*dist;
				neighbours++;
			}
			
			if(neighbours>0) {
				dir /= neighbours;
				direction+=dir*0.01f;
			}
		}
		else {
			if(aiTarget == null) {
				car.aiTarget = aiTarget = AITarget.Create(GM.mainPath, transform, GM.shortcuts);
			}
			aiTarget.wheel = backDir;
			
			// Half the ratio of current speed to properties.speed × GM.maxVel. At that speed the
			// value is 0.5, giving an even blend of input and target directions.
			float speed = car.velMag / (car.properties.speed * GM.maxVel) * 0.5f;
			
			direction = backDir * (1f - speed) + Vector3.Normalize(aiTarget.transform.position - transform.position)*(speed);
		}
		
		
		Vector3 errorFromCorrectLookingDirection = direction * groundForce;
		
		// Crossing forward with the desired vector gives a turning axis whose length grows with
		// misalignment and ground force.
		Vector3 headingError = Vector3.Cross(transform.forward, errorFromCorrectLookingDirection * 1f);

		Vector3 torqueVector2 = headingController.Update (headingError, Time.fixedDeltaTime);
		rigidbody.AddRelativeTorque(torqueVector2);
		
		Vector3 forward = transform.forward;
		Vector3 right = Vector3.Cross(Vector3.up, forward);
		
		// Unsigned angle to the desired vector, signed by which side of the horizontal right axis
		// it lies on, then clamped to ±40 degrees. SyncronizeRotation reads this value.
		angle = Mathf.Clamp(Vector3.Angle(errorFromCorrectLookingDirection, forward) * (Vector3.Dot(errorFromCorrectLookingDirection, right) > 0 ? 1f : -1f), -40, 40);
	}
	
	void SetWheelRotation (Vector3 dir)
	{
		if(car.AI) {return;}
		// Maps the 2D input's y onto world z, giving a flat direction.
		backDir = new Vector3(dir.x, 0f, dir.y);
	}
	
	void SetCamera (int camIndex)
	{
		// Re-enabling resets direction to the current forward and rebroadcasts it to subscribers.
		if(camIndex == 0) {
			enabled = true;
			GM.SetWheelRotation(direction = transform.forward);
		}
		else {
			enabled = false;
		}
	}
}
