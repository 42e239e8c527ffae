/*
 * Drives a race car each physics step. Target speed cVel and force cForce are set by race start,
 * touch input, turbos and power-ups, then smoothed into sVel and sForce. FixedUpdate applies these
 * as forward acceleration per grounded wheel and as a speed cap. Trigger contacts route
 * checkpoints, off-track resets, power-up, turbo and coin pickups and camera zoom zones, while
 * collisions on some layers damp speed and play impact animations. GM events are subscribed in
 * Awake and the AI setter and removed in OnDestroy. Brakes hold the car at 10000 until Accelerate
 * releases them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Car : MonoBehaviour {
	
	[HideInInspector]
	public float maxVel = 7;
	[HideInInspector]
	public float force = 8;
	/// <summary>
	/// cVel and cForce are the targets. sVel and sForce below chase them and are what FixedUpdate
	/// actually applies.
	/// </summary>
	private float cVel;
	private float cForce;
	
	private float sVel;
	private float sForce;
	
	
	/// <summary>
	/// Sideways friction stiffness that Start applies to all four wheels.
	/// </summary>
	public float drift = 0.02f;

	[HideInInspector]
	public float velMag = 0;
	[HideInInspector]
	public float accelerationMag = 0;
	private float lastVelMag = 0;	
	
	public WheelCollider flWheel;
	public WheelCollider frWheel;
	public WheelCollider blWheel;
	public WheelCollider brWheel;
	
	public Dictionary<WheelCollider, WheelHit> wheelHits;
	
	/// <summary>
	/// While true, Update treats the car as always accelerating and FixedUpdate adds the AI speed
	/// bonus.
	/// </summary>
	private bool ai = true;
	
	[HideInInspector]
	public float turboVel = 10;
	[HideInInspector]
	public float turboForce = 12;
	
	[HideInInspector]
	public Collider lastCollider;
	
	[HideInInspector]
	public List<Collider> nextCheckPoints;
	
	[HideInInspector]
	public int lap;
	[HideInInspector]
	public float distToEnd;
	[HideInInspector]
	public float distAcc;

	
	public float torqueLookForce = 100;
	
	private int camIndex;
	
	[HideInInspector]
	public byte turbos;
	
	public Transform turboEffect;
	private ParticleSystem[] turbosEffects;
	
	/// <summary>
	/// Optional callbacks, run when a turbo starts and when StopTurbo ends it.
	/// </summary>
	public System.Action activateTurbo;
	public System.Action deactivateTurbo;
	
	[HideInInspector]
	public AITarget aiTarget;
	
	private bool isTouchingWheel = false;
	private bool started = false;
	
	[HideInInspector]
	public bool finishedRace = false;
	
	private PowerUpUser powerUp;
	
	private PowerUpActive powerUpEffect;
	
	public VehicleProperties properties;
	
	[HideInInspector]
	public Transform minimap;
	
	[HideInInspector]
	public Animation anim;
	
	private PlayerAnimation animationController;

	void Awake()
	{
		// Subscribing here, before any Start runs, means StartRace is registered before GM raises
		// Start.
		GM.Start += StartRace;
		animationController = GetComponent<PlayerAnimation>();
	}
	
	
	void OnDestroy()
	{
		GM.SetCamera -= SetCamera;
		GM.Start -= StartRace;
		GM.TouchWheel -= SetTouch;
	}
	
	
	void Start () {
		
		// Turbo values start equal to the normal ones from properties.
		turboVel = maxVel = properties.speed;
		turboForce = force = properties.acceleration;
		
		// cForce stays 0 until Accelerate runs, so the car does not drive before the race starts
		// or before the wheel is touched.
		cVel = maxVel * GM.maxVel;
		cForce = 0;
		
		// WheelFrictionCurve is a struct, so the edited copy has to be assigned back to each
		// wheel.
		WheelFrictionCurve wfc = blWheel.sidewaysFriction;
		wfc.stiffness = drift;
		
		brWheel.sidewaysFriction = wfc;
		blWheel.sidewaysFriction = wfc;
		frWheel.sidewaysFriction = wfc;
		flWheel.sidewaysFriction = wfc;
		
		// Expects at least three checkpoints whenever the array is not empty. The last checkpoint
		// becomes the respawn point until one is passed.
		if(GM.checkPoints.Length > 0)
		{
			lastCollider = GM.checkPoints[GM.checkPoints.Length-1];
			nextCheckPoints = new List<Collider>(5);
			nextCheckPoints.Add(GM.checkPoints[0]);
			nextCheckPoints.Add(GM.checkPoints[1]);
			nextCheckPoints.Add(GM.checkPoints[2]);
		}
		
		// The car is held in place by brakes until Accelerate sets them to 0.
		float maxBrake = 10000;
		frWheel.brakeTorque = maxBrake;
		flWheel.brakeTorque = maxBrake;
		brWheel.brakeTorque = maxBrake;
		blWheel.brakeTorque = maxBrake;
		
		turbos = 0;
		
		
		if(turboEffect != null)
		{
			turbosEffects = turboEffect.GetComponentsInChildren<ParticleSystem>(true);
		}
		else
		{
			// An empty array lets the particle loops run without null checks.
			turbosEffects = new ParticleSystem[0];
		}
		
		foreach(ParticleSystem p in turbosEffects)
		{
			p.Stop();
		}
	}
	
	
	void Accelerate()
	{
		frWheel.brakeTorque = 0;
		flWheel.brakeTorque = 0;
		brWheel.brakeTorque = 0;
		blWheel.brakeTorque = 0;
		
		// Example: force 8 and GM.carForce 1 give 2 per grounded wheel, so 8 in total with all
		// four wheels down.
		cForce = force*0.25f*GM.carForce;
	}
	
	void Update () {
		
		// A human-controlled car accelerates only while mouse button 0 is held.
		bool accelerate = true;
		
		if(!ai)
		{
			if(Input.GetMouseButton(0))
			{
				accelerate = true;
			}
			else
			{
				accelerate = false;
			}
		}
		
		
		// Stuck check: once racing, with no active effect and accelerating, more than 4
		// accumulated seconds below speed 2 moves the car to the last checkpoint. Any frame at
		// speed 2 or more resets the timer.
		if(started && powerUpEffect == null && accelerate)
		{
			if(velMag < 2)
			{
				trappedTime += Time.deltaTime;
				
				if(trappedTime > 4)
				{
					RepositionAt(lastCollider.transform);
					trappedTime = 0;
				}
			}
			else
			{
				trappedTime = 0;
			}
		}
	}
	
	
    /// <summary>
    /// Static, so it is shared by every car. FixedUpdate reads it only when camIndex is 1.
    /// </summary>
    public static float axisHorizontal=0;

	
	void FixedUpdate()
	{
		// Uses the change in speed since the previous physics step.
		accelerationMag = (velMag - lastVelMag)/Time.fixedDeltaTime;
		lastVelMag = velMag;
		
		float targetVel = cVel;
		
		if(ai)
		{
			// The AI target adds GM.aIVelMulti and distAcc, both scaled by GM.maxVel, and is
			// clamped at 0.
			targetVel += GM.maxVel*GM.aIVelMulti+GM.maxVel*distAcc;
			
			if(targetVel < 0)
			{
				targetVel = 0;
			}
		}
		
		// Lerp with t = fixedDeltaTime moves a fixed share of the gap each step. For example, with
		// 0.02 the force closes 2% and the speed cap 4%.
		sForce = Mathf.Lerp(sForce, cForce, Time.fixedDeltaTime);
		sVel = Mathf.Lerp(sVel, targetVel, Time.fixedDeltaTime*2);
		
		// Each grounded wheel adds sForce, so the push ranges from 0 when airborne to 4 × sForce.
		float fVel = 0;
		
		if(blWheel.isGrounded)
		{
			fVel += sForce;
		}
		
		if(brWheel.isGrounded)
		{
			fVel += sForce;
		}
		
		if(flWheel.isGrounded)
		{
			fVel += sForce;
		}
		
		if(frWheel.isGrounded)
		{
			fVel += sForce;
		}
		
		// Acceleration mode ignores the rigidbody's mass.
		rigidbody.AddRelativeForce(Vector3.forward*fVel, ForceMode.Acceleration);
		
		velMag = rigidbody.velocity.magnitude;

        // Hard cap: the velocity is rescaled to sVel while keeping its direction.
        if (velMag > sVel)
        {
			rigidbody.velocity = rigidbody.velocity.normalized * sVel;
        }

        // Steering torque is applied only with camera index 1. It grows with the drive force and
        // the shared axisHorizontal.
        if (camIndex == 1)
        {
            rigidbody.AddRelativeTorque(Vector3.up * fVel * axisHorizontal * 500, ForceMode.Force);
        }

		
		// With no drive force, the brakes ramp toward 100000, each step covering 0.1 ×
		// fixedDeltaTime of the gap.
		if(cForce < 0.01f)
		{
			float w = Mathf.Lerp(brWheel.brakeTorque, 100000, Time.fixedDeltaTime*0.1f);
			frWheel.brakeTorque = w;
			flWheel.brakeTorque = w;
			brWheel.brakeTorque = w;
			blWheel.brakeTorque = w;
		}
	}
	
	
	
	void OnTriggerEnter(Collider other)
	{
		switch(other.tag)
		{
		//Get checkpoints
		case "CP":
			// Checkpoint progress is left to whoever subscribes to GM.carInCheckpoint.
			if(GM.carInCheckpoint != null)
			{
				GM.carInCheckpoint(this, other);
			}
			
			break;	
			
		//Back to track
		case "OUT":
		
			// This return also skips the camera zoom switch at the end of the method.
			if(lastCollider == null)
			{
				return;
			}
			
			RepositionAt(lastCollider.transform);
			
			break;
			
			
		//Power Up Itens
		case "PU":
			
			PowerUpIten pui = other.GetComponent<PowerUpIten>();
			if(pui == null)
			{
				break;
			}
			
			// A new pickup replaces a held power-up, and the old one is destroyed first.
			if(powerUp != null)
			{
				powerUp.DestroyPU();	
			}
			
			// The new power-up is created half a unit behind the car.
			powerUp = PowerUpUser.Create(pui.power, transform, Vector3.back*0.5f);
			
			if(this == GM.mainCar && GM.SetPowerUpIcon != null)
			{
				GM.SetPowerUpIcon(pui.power);
			}
			
			break;
		
		case "PUA":
			PowerUpGround pug = other.GetComponent<PowerUpGround>();
			if(pug == null)
			{
				break;
			}
		
		    AddPowerUpEffect(pug.Activate(this));	
			break;
			
		//Turbo Itens
		case "T":
			turbos++;
			if(GM.GotTurbo != null)
			{
				GM.GotTurbo(this, other.transform);
			}
			break;
		
		//Coins
		case "C":
			
			if(this == GM.mainCar)
			{
				// Only the main car collects money. Each coin adds coinMultiplier and is saved at
				// once.
				Money.GameMoney += coinMultiplier;
				PlayerPrefs.SetInt("Money", Money.GameMoney);
				GM.GotCoin(other.gameObject);
				
				// The else-if chain shows at most one milestone per coin, lowest threshold first.
				// A PlayerPrefs flag makes each milestone show once.
				if(Money.GameMoney > 200 
				   && PlayerPrefs.GetInt("M200", 0) == 0)
				{
					PlayerPrefs.SetInt("M200", 1);
					LocationText cong200 = LocalizationManager.GetText("cong200");
					// Falls back to built-in English when the localized entry is missing, wrapped
					// by StringBreaker with 30.
					PopupInGame.AddMessage(StringHelper.StringBreaker(cong200 == null ?
						"Congratulations, you got more than 200 coins. You can buy better equipment." :
						cong200.text, 30));
				}
				else if(Money.GameMoney > 600 
				   && PlayerPrefs.GetInt("M600", 0) == 0)
				{
					PlayerPrefs.SetInt("M600", 1);
					LocationText cong600 = LocalizationManager.GetText("cong600");
					PopupInGame.AddMessage(StringHelper.StringBreaker(cong600 == null ?
						"Congratulations, you got more than 600 coins. You can buy better equipment." :
						cong600.text, 30));
				}
				else if(Money.GameMoney > 900 
				   && PlayerPrefs.GetInt("M900", 0) == 0)
				{
					PlayerPrefs.SetInt("M900", 1);
					LocationText cong900 = LocalizationManager.GetText("cong900");
					PopupInGame.AddMessage(StringHelper.StringBreaker(cong900 == null ?
						"Congratulations, you got more than 900 coins. You can buy better equipment." :
						cong900.text, 30));
				}
				else if(Money.GameMoney > 10000 
				   && PlayerPrefs.GetInt("M10000", 0) == 0)
				{
					PlayerPrefs.SetInt("M10000", 1);
					Money.MoneyAchievement();
				}
			}
			
			
			// The coin object is removed for every car. The spawned effect is destroyed after 1
			// second.
			Destroy(other.gameObject);
			Destroy(Instantiate(GM.effectCoin, other.transform.position, transform.rotation) as GameObject,1);
			break;
		}
		
		// Zoom zones affect only the human-driven car.
		if(!ai && GM.FarCamZoom != null)
		{
			switch(other.tag)
			{	
			case "CZI":
				GM.FarCamZoom(Cam.Zoom.close);
				break;
				
				
			case "CZO":
				GM.FarCamZoom(Cam.Zoom.far);
				break;
			
			case "CZN":
				GM.FarCamZoom(Cam.Zoom.normal);
				break;
			}
		}
	}
	
	
	void OnCollisionEnter(Collision collision) {
		
		switch(collision.gameObject.layer)
		{
		case 15:
			// Layer 15: an impulse from the contact normal plus 8000 times the relative velocity,
			// then smoothed force and speed cap cut to 75%.
			rigidbody.AddForce(collision.contacts[0].normal+collision.relativeVelocity*8000, ForceMode.Impulse);
			
			sForce *= 0.75f;
			sVel *= 0.75f;
		
			// The impact animation plays only above relative speed 5.5.
			if(collision.relativeVelocity.magnitude > 5.5f
				&& animationController != null
				&& collision.contacts.Length>0
				)
			{
				animationController.CollisionPosition(collision.contacts[0].point);
			}
			
			break;
			
		case 8:
		
			if(collision.relativeVelocity.magnitude > 5.5f
				&& animationController != null
				&& collision.contacts.Length>0
				)
			{
				animationController.CollisionPosition(collision.contacts[0].point);
			}
			
			break;
			
		 // Layer 18 objects tagged PUA trigger the same ground power-up path as the PUA trigger.
		 case 18:
		
			switch(collision.gameObject.tag)
			{	
			case "PUA":
				PowerUpGround pug = collision.gameObject.GetComponent<PowerUpGround>();
				if(pug == null)
				{
					break;
				}
		
				AddPowerUpEffect(pug.Activate(this));
				break;
			}
			
			break;
		}
	}
	
	
	/// <summary>
	/// Repositions the car.
	/// </summary>
	/// <param name='point'>
	/// Point.
	/// </param>
	public void RepositionAt(Transform point)
	{
		// Linear velocity is zeroed so the car does not carry its old motion into the new spot.
		this.transform.position = point.position;
		this.transform.rotation = point.rotation;
		
		rigidbody.velocity = Vector3.zero;
		GM.SetWheelRotation(point.forward);
	}
	
	
	IEnumerator WaitDamage()
	{
		yield return new WaitForSeconds(0.5f);
		
		rigidbody.freezeRotation	= false;
		cVel = maxVel;
		
		if(powerUpEffect != null)
		{
			cVel *= powerUpEffect.descriptor.SetMaxVel(cVel);
		}
		
		cForce = force*0.25f*GM.carForce*GM.maxVel;
		
		Accelerate();
	}
	
	/// <summary>
	/// Activates the turbo.
	/// </summary>
	public bool ActivateTurbo()
	{
		turbos--;
		
		// Setting both target and smoothed values makes the boost take effect at once instead of
		// lerping in.
		cVel = sVel = turboVel*GM.maxVelTurbo;
		
		if(powerUpEffect != null)
		{
			cVel *= powerUpEffect.descriptor.SetMaxVel(cVel);
		}
				
		cForce = sForce = turboForce*0.25f*GM.carForceTurbo;
		
		// Accelerate releases the brakes and sets cForce back to the normal drive value, so sForce
		// starts at the turbo value and lerps down toward it.
		Accelerate();
		
		StartCoroutine(StopTurbo());
		
		foreach(ParticleSystem p in turbosEffects)
		{
			p.Play();
		}
		
		if(activateTurbo != null)
		{
			activateTurbo();
		}
		
		// Returns whether any turbos remain after this one.
		return turbos > 0;
	}
	
	/// <summary>
	/// Stops the turbo.
	/// </summary>
	IEnumerator StopTurbo()
	{
		// After properties.turboTime seconds the normal targets return. sVel is not reset here and
		// lerps down to cVel in FixedUpdate.
		yield return new WaitForSeconds(properties.turboTime);
		
		rigidbody.freezeRotation = false;
		
		cVel = maxVel*GM.maxVel;
		
		if(powerUpEffect != null)
		{
			cVel *= powerUpEffect.descriptor.SetMaxVel(cVel);
		}
		
		cForce = force*0.25f*GM.carForce;
		
		foreach(ParticleSystem p in turbosEffects)
		{
			p.Stop();
		}
		
		if(deactivateTurbo != null)
		{
			deactivateTurbo();
		}
		
		Accelerate();
	}
	
	
	/// <summary>
	/// Sets the camera.
	/// </summary>
	/// <param name='cam'>
	/// Cam.
	/// </param>
	private void SetCamera(int cam)
	{
		camIndex = cam;
	}
		
	
	/// <summary>
	/// Sets whether AI is player or not.
	/// </summary>
	/// <value>
	/// <c>true</c> if ai; otherwise, <c>false</c>.
	/// </value>
	public bool AI
	{
		get { return ai; }
		
		set
		{
			// Only a human-driven car listens for camera changes, which select the steering-torque
			// mode.
			ai = value;
			
			if(ai)
			{
				GM.SetCamera -= SetCamera;
			}
			else
			{
				GM.SetCamera += SetCamera;
				
			}
			
			if(SetAICallBack != null)
			{
				SetAICallBack(value);
			}
		}
	}
	
	
	public System.Action<bool> SetAICallBack;
	
	
	/// <summary>
	/// Touching releases the brakes only once the race has started. Letting go zeroes cForce, which
	/// lets FixedUpdate ramp the brakes up.
	/// </summary>
	public void SetTouch(bool touch)
	{
		isTouchingWheel = touch;
		
		if(touch)
		{
			if(started)
			{
				Accelerate();
			}
		}
		else
		{
			cForce = 0;
		}
	}
	
	/// <summary>
	/// An AI car, or a player already touching, starts driving as soon as the race begins.
	/// </summary>
	private void StartRace()
	{
		started = true;
		
		if(isTouchingWheel || ai)
		{
			Accelerate();
		}
	}
	
	
	public void UsePowerUp()
	{
		if(powerUp == null)
		{
			return;
		}
		
		powerUp.Release();
		powerUp = null;
	}
	
	public bool HavePowerUp
	{
		// False both when nothing is held and when the held power-up cannot be released yet.
		get { return powerUp == null ? false : powerUp.CanRelease; }
	}
	
	public int PowerUpDirection
	{
		get { return powerUp == null ? 0 : powerUp.ReleaseDirection;}	
	}
	
	
	private float trappedTime;
	
	private int coinMultiplier = 1;
	
	/// <summary>
	/// Runs as the end callback given to StartEffect. It restores speed and drift on the rear
	/// wheels only and resets the coin multiplier.
	/// </summary>
	private void RemoveEffect()
	{
		cVel = powerUpEffect.descriptor.RecoverMaxVel();
		
		WheelFrictionCurve wfc = blWheel.sidewaysFriction;
		wfc.stiffness = powerUpEffect.descriptor.RecoverDrift();
		
		brWheel.sidewaysFriction = wfc;
		blWheel.sidewaysFriction = wfc;
		
		powerUpEffect = null;
		
		coinMultiplier = 1;
	}
	
	public void AddPowerUpEffect(PowerUpActive pue)
	{	
		if(GM.CarBoxCollider != null)
		{
			GM.CarBoxCollider(this);
		}
		
		// An earlier effect is ended at once, without its RemoveEffect restore, before the new one
		// takes over.
		if (powerUpEffect != null)
		{
			powerUpEffect.DestroyEffectIm();
		}
		
		powerUpEffect = pue;
		
		
		// The descriptor returns factors that scale the current speed target and the rear-wheel
		// stiffness.
		cVel *= powerUpEffect.descriptor.SetMaxVel(cVel);
		
		WheelFrictionCurve wfc = blWheel.sidewaysFriction;
		wfc.stiffness *= powerUpEffect.descriptor.SetDrift(wfc.stiffness);
		
		brWheel.sidewaysFriction = wfc;
		blWheel.sidewaysFriction = wfc;
		
		
		powerUpEffect.StartEffect(RemoveEffect);
		
		coinMultiplier = powerUpEffect.descriptor.coinMultipliter;
		
		
		if(powerUpEffect.descriptor.damage && animationController != null)
		{
			animationController.Damage(powerUpEffect.descriptor.time);
		}
		
		// Power-ups that carry a turbo fire one immediately.
		if(powerUpEffect.descriptor.turbo)
		{
			turbos++; // the power-up's boost takes no turbo item
			ActivateTurbo();
		}
	}
}
