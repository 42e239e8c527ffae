/*
 * Picks character animation clips from a small state machine. It stays disabled until GM.Start and
 * takes the Animation from Car.anim once that is set. Each frame it may schedule a Beat clip when
 * the race position value drops, then chooses Turbo, turn or Idle clips from speed and a smoothed
 * steering angle from TorqueLook. Damage and CollisionPosition, called by Car, start a timer
 * during which the state is left alone.
 */
using UnityEngine;

[RequireComponent(typeof(Car), typeof(Rigidbody), typeof(TorqueLook))]
public class PlayerAnimation : MonoBehaviour {
	
	enum State
	{
		left,
		right,
		front,
		turbo,
		damage
	}
	
	private Car car;
	private TorqueLook look;
	private Animation anim;
	
	private float angle = 0.0f;
	
	private AnimationClip aright;
	private AnimationClip aleft;
	private AnimationClip turbo;
	
	private State state = State.front;
	
	void Awake()
	{
		car = GetComponent<Car>();
		look = GetComponent<TorqueLook>();
		state = State.front;
		
		GM.Start += OnStart;
	}
	
	void OnDestroy()
	{
		GM.Start -= OnStart;
	}
	
	void Start()
	{
		// The component waits for OnStart. Meanwhile Start_Race plays if the clip exists.
		enabled = false;
		if(anim == null)
		{
			anim = car.anim;
			if(anim == null)
			{
				return;
			}
			aright = anim.GetClip("Right_Turn");
			aleft = anim.GetClip("Left_Turn");
			turbo = anim.GetClip("Turbo");
		}
		
		if(anim.GetClip("Start_Race") != null)
		{
			anim.CrossFade("Start_Race");
		}
	}
	
	private float dTime = 0;
	
	void OnStart()
	{
		// Unsubscribing itself means the start logic runs only once.
		GM.Start -= OnStart;
		
		startTime = Time.time;
		
		enabled = true;
		
		oldPos = GM.GetPosition(car);
	}
	
	private float startTime;
	
	private int oldPos;
	
	
	void Update()
	{
		if(anim == null)
		{
			anim = car.anim;
			if(anim == null)
			{
				return;
			}
			aright = anim.GetClip("Right_Turn");
			aleft = anim.GetClip("Left_Turn");
			turbo = anim.GetClip("Turbo");
		}
		
		int pos = GM.GetPosition(car);
			
		// For the first 10 seconds position changes are ignored. Later, a lower value schedules
		// Beat after 0.75 s, and a higher value before then cancels it.
		if(Time.time-startTime > 10)
		{
			if(oldPos > pos)
			{
				oldPos = pos;
				if(!IsInvoking("BeatAnim"))
				{
					Invoke("BeatAnim", 0.75f);
				}
			}
			
			if(oldPos < pos && IsInvoking("BeatAnim"))
			{
				CancelInvoke("BeatAnim");
			}
		}
		
		// Updated every frame, so each change is compared only against the previous frame.
		oldPos = pos;
		
		// While the timer runs, no clip changes happen.
		if(dTime > 0)
		{
			dTime -= Time.deltaTime;
		}
		
		else if((int)car.velMag > GM.maxVel*car.properties.speed*1.05f)
		{
			// Turbo needs truncated speed above 5% over normal max. With GM.maxVel 1 and speed 7
			// the limit is 7.35, so 7.9 truncates to 7 and fails, while 8 passes.
			switch(state)
			{
			case State.front:
			case State.left:
			case State.right:
				
				if(turbo != null)
				{
					anim.CrossFade("Turbo");
					state = State.turbo;
				}

			break;

			}
		}
		
		else
		{	
			// Smoothing plus the ±7.5 band keeps small steering jitters from flipping clips.
			angle = Mathf.Lerp(angle, look.angle, Time.deltaTime*2);
			
			// Each case lists only the states that are not already right, so a clip already
			// playing is not restarted.
			if(angle > 7.5f)
			{
				switch(state)
				{
					case State.left:
					case State.front:
					case State.turbo:
					case State.damage:
					
					if(aright != null)
					{
						anim.CrossFade("Right_Turn");
						state = State.right;
					}
					
					break;
				}
			}
			
			else if(angle < -7.5f)
			{
				switch(state)
				{
				case State.right:
				case State.front:
				case State.turbo:
				case State.damage:
					
					if(aleft != null)
					{
						anim.CrossFade("Left_Turn");
						state = State.left;
					}
					
					break;
				}	
			}

			else if(angle < 7.5f && angle > -7.5f && aright != null)
			{
				// Returning from a turn plays the matching _B clip, then queues Idle. This whole
				// branch depends only on the right-turn clip existing.
				switch(state)
				{
				case State.left:
					anim.CrossFade("Left_Turn_B");
					anim.PlayQueued("Idle");
					state = State.front;
					break;
					
				case State.right:
					anim.CrossFade("Right_Turn_B");
					anim.PlayQueued("Idle");
					state = State.front;
					break;
					
				case State.turbo:
				case State.damage:
					anim.CrossFade("Idle");
					state = State.front;
					break;
				}
			}
		}
	}
	
	private void BeatAnim()
	{
		if(anim.GetClip("Beat") != null)
		{
			anim.CrossFade("Beat");
		}
		
		dTime = 1;
	}
	
	
	/// <summary>
	/// Holds the current clips for damageTime seconds and marks the state as damage, so the next
	/// steering check replays a clip.
	/// </summary>
	public void Damage(float damageTime)
	{
		dTime = damageTime;
		
		if(anim.GetClip("Dazed_Attack") != null)
		{
			anim.CrossFade("Dazed_Attack");
		}
		
		state = State.damage;
	}
	
	/// <summary>
	/// Locks clip changes for 1 second and sets the damage state whatever the direction.
	/// </summary>
	public void CollisionPosition(Vector3 collisionPoint)
	{
		dTime = 1;
		
		collisionPoint = transform.InverseTransformPoint(collisionPoint).normalized;
		
		float x = collisionPoint.x;
		float z = collisionPoint.z;
		
		// Works in the car's local space: a mostly forward or backward hit plays Front_Impact, and
		// a right-side hit plays Right_Impact, falling back to Left_Impact. A left-side hit starts
		// no clip.
		if(Mathf.Abs(z) > Mathf.Abs(x))
		{
			if(anim.GetClip("Front_Impact") != null)
			{
				anim.CrossFade("Front_Impact");
			}
		}
		
		else
		{	
			if(x > 0)
			{
				if(anim.GetClip("Right_Impact") != null)
				{
					anim.CrossFade("Right_Impact");
				}
				else if(anim.GetClip("Left_Impact") != null)
				{
					anim.CrossFade("Left_Impact");
				}
			}
		}
		
		state = State.damage;
	}
	
	
}
