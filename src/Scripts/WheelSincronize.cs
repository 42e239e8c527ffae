/*
 * Drives a wheel's visual from its WheelCollider and produces skid marks, slip particles and slip
 * sound. Each Update raycasts along the collider's down axis on layer 9 to place the wheel on the
 * ground, or at full suspension drop when nothing is hit. It then reads the ground hit, and while
 * sideways slip exceeds 1 it grows Skidmark segments and picks an emitter and volume by surface
 * tag. Finally it sets rotation from spin and steerAngle. LateUpdate keeps the active emitter at
 * the contact point and measures wheel speed, which scales particle energy on the next Update.
 */
using UnityEngine;

public class WheelSincronize : MonoBehaviour {
	public WheelCollider CorrespondingCollider;

	public GameObject SlipPrefab;

	public float slipDist = 0.4f;
	private Vector3 lastSlipPos = Vector3.zero;

	public float slipSize = 0.05f;

	public float RotationValue;

	private Skidmark tire;
	
	RaycastHit hit;
	
	[HideInInspector]
	public float steerAngle;
	
	[HideInInspector]
	public WheelHit CorrespondingGroundHit;
	
	[HideInInspector]
	public bool groundHit;
	
	
	private Vector3 skidmarkDist;
	
	void Awake () {
		
		if(CorrespondingCollider==null) Destroy(this);
		hit = new RaycastHit();
		CorrespondingGroundHit = new WheelHit();
		
		// Slip audio stays off until a skid starts.
		if(audio != null) {
			audio.enabled=false;
		}
		
		// Offset to 0.9 radius below the wheel center, used to place skid marks and particles near
		// the contact point.
		skidmarkDist = Vector3.down * 0.9f * CorrespondingCollider.radius; 
	}
	
	private ParticleEmitter effectAsphalt, effectDirt, effectWood, effectWater;
	private ParticleEmitter oEffectAsphalt, oEffectDirt, oEffectWood, oEffectWater;
	private ParticleEmitter activeEffect;
	private Vector3 lastPosition=Vector3.zero;
	private float accMag, accMagRel;
	void Start () {
		
		// Each wheel gets its own emitter copies with emission off. The oEffect fields keep the GM
		// originals so their base energy ranges can be read.
		effectAsphalt = ((GameObject) Instantiate(GM.effectAsphalt)).particleEmitter;
		effectAsphalt.emit=false;
		effectDirt = ((GameObject) Instantiate(GM.effectDirt)).particleEmitter;
		effectDirt.emit=false;
		effectWood = ((GameObject) Instantiate(GM.effectWood)).particleEmitter;
		effectWood.emit=false;
		effectWater = ((GameObject) Instantiate(GM.effectWater)).particleEmitter;
		effectWater.emit=false;
		oEffectAsphalt = GM.effectAsphalt.particleEmitter;
		oEffectDirt = GM.effectDirt.particleEmitter;
		oEffectWood = GM.effectWood.particleEmitter;
		oEffectWater = GM.effectWater.particleEmitter;
		
		lastPosition = transform.position;
		
	}
	
	void Update () {
		
		Vector3 center = CorrespondingCollider.transform.TransformPoint(CorrespondingCollider.center);
		
		
		// Ray length covers suspension travel plus radius, so any hit is within reach of the
		// wheel; the 1<<9 mask limits hits to layer 9.
		if (Physics.Raycast(center, -CorrespondingCollider.transform.up, out hit, CorrespondingCollider.suspensionDistance + CorrespondingCollider.radius, (1<<9))) { //Si hay algo debajo del coche
			
			// Sets the wheel center one radius above the hit point along the collider's up axis.
			transform.position = hit.point + CorrespondingCollider.transform.up * CorrespondingCollider.radius;
			

			// WheelGroundSound reads groundHit to decide whether to play.
			groundHit = CorrespondingCollider.GetGroundHit(out CorrespondingGroundHit);
			
			float sideSlip = Mathf.Abs(CorrespondingGroundHit.sidewaysSlip);
			if(sideSlip > 1) {
				
				// A new segment starts when none is active or the contact is more than slipDist
				// from the last slip point. Any old segment is released so it can fade.
				if(Vector3.Distance(CorrespondingGroundHit.point, lastSlipPos) > slipDist || tire == null) {
					
					GameObject slip = (GameObject) Instantiate(SlipPrefab);
					
					if(tire != null) {
						tire.Release();
					}
					
					tire = slip.GetComponent<Skidmark>();
					// Stays inactive until it is moved to the wheel below, so the trail starts at
					// the contact point.
					slip.SetActive(false);
					tire.scale = slipSize;
					if(audio != null) {
						audio.enabled = true;
						// Starts the slip clip at a random offset within its length.
						audio.time = UnityEngine.Random.Range(0f, audio.clip.length);
						audio.Play();
					}
				}
				
				
					
				// Updated every skidding frame, so a segment keeps growing during the skid. It is
				// released only after the contact moves more than slipDist from the last skidding
				// point.
				lastSlipPos = CorrespondingGroundHit.point;
				
				float volume = 0.25f;
				
				// RM and RA share the asphalt emitter. Each case stops any other active emitter,
				// then sets energy to the base energy times accMagRel, the wheel speed as a
				// fraction of GM.maxVel from the last LateUpdate.
				switch(CorrespondingGroundHit.collider.tag) {
				case "RM":
				case "RA":
					volume = 0.25f;
					if(activeEffect!=null && activeEffect!=effectAsphalt) {
						activeEffect.emit = false;
					}
					activeEffect = effectAsphalt;
					activeEffect.emit=true;
					activeEffect.transform.position = transform.position + skidmarkDist;
					activeEffect.minEnergy = oEffectAsphalt.minEnergy * accMagRel;
					activeEffect.maxEnergy = oEffectAsphalt.maxEnergy * accMagRel;
					break;
				case "RD":
					volume = 0.01f;
					if(activeEffect!=null && activeEffect!=effectDirt) {
						activeEffect.emit = false;
					}
					activeEffect = effectDirt;
					activeEffect.emit=true;
					activeEffect.transform.position = transform.position + skidmarkDist;
					activeEffect.minEnergy = oEffectDirt.minEnergy * accMagRel;
					activeEffect.maxEnergy = oEffectDirt.maxEnergy * accMagRel;
					break;
				case "RW":
					volume = 0.1f;
					if(activeEffect!=null && activeEffect!=effectWood) {
						activeEffect.emit = false;
					}
					activeEffect = effectWood;
					activeEffect.emit=true;
					activeEffect.transform.position = transform.position + skidmarkDist;
					activeEffect.minEnergy = oEffectWood.minEnergy * accMagRel;
					activeEffect.maxEnergy = oEffectWood.maxEnergy * accMagRel;
					break;
				// Water keeps continuous emission off and emits one burst per frame with Emit.
				case "WR":
					volume = 0f;
					if(activeEffect!=null && activeEffect!=effectWater) {
						activeEffect.emit = false;
					}
					activeEffect = effectWater;
					activeEffect.emit=false;
					activeEffect.transform.position = transform.position + skidmarkDist;
					activeEffect.minEnergy = oEffectWater.minEnergy * accMagRel;
					activeEffect.maxEnergy = oEffectWater.maxEnergy * accMagRel;
					activeEffect.Emit();
					break;
				}
				
				if(audio != null) {
					// Volume grows with slip past 1. For example, slip 3 on asphalt gives 2 × 0.25
					// × 0.5 = 0.25 times the global effects volume.
					audio.volume = (sideSlip - 1) * volume * 0.5f * SoundEffectsStatic.Volume;
				}
			}
			else {
				// Without skidding, only dirt and water still produce particles, at half energy.
				if(CorrespondingGroundHit.collider!=null) {
					switch(CorrespondingGroundHit.collider.tag) {
					case "RD":
						if(activeEffect!=null && activeEffect!=effectDirt) {
							activeEffect.emit = false;
						}
						activeEffect = effectDirt;
						activeEffect.emit = true;
						activeEffect.transform.position = transform.position + skidmarkDist;
						activeEffect.minEnergy = oEffectDirt.minEnergy * accMagRel * 0.5f;
						activeEffect.maxEnergy = oEffectDirt.maxEnergy * accMagRel * 0.5f;
						break;
					case "WR":
						if(activeEffect!=null && activeEffect!=effectWater) {
							activeEffect.emit = false;
						}
						activeEffect = effectWater;
						activeEffect.transform.position = transform.position + skidmarkDist;
						activeEffect.emit=false;
						activeEffect.minEnergy = oEffectWater.minEnergy * accMagRel * 0.5f;
						activeEffect.maxEnergy = oEffectWater.maxEnergy * accMagRel * 0.5f;
						activeEffect.Emit();
						break;
					}
				}
			}
		}
		else {
			if(audio != null && audio.enabled) {
				audio.enabled = false;
			}
			
			// Airborne: hangs the wheel at full suspension drop below the collider center, leaving
			// groundHit and CorrespondingGroundHit unchanged.
			transform.position = center - CorrespondingCollider.transform.up * CorrespondingCollider.suspensionDistance;
		}
		
		// Each frame moves the active segment to the contact point and turns it on. Once the
		// stored contact is more than slipDist from the last skidding point, the segment is
		// released and the emitter stops.
		if(tire != null) {
			tire.transform.position = transform.position + skidmarkDist;
			tire.gameObject.SetActive(true);
			if(Vector3.Distance(CorrespondingGroundHit.point, lastSlipPos) > slipDist) {
				tire.Release();
				tire=null;
				if(activeEffect != null) {
					activeEffect.emit=false;
					activeEffect=null;
				}
			}
		}
		
		// Combines the collider rotation with spin about x, steer about y and a constant
		// 270-degree z turn.
		transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(new Vector3(RotationValue, steerAngle, 270));

		// rpm × 6 converts revolutions per minute to degrees per second (360/60), so 100 rpm spins
		// 600 degrees per second.
		RotationValue += CorrespondingCollider.rpm*6*Time.deltaTime;
	}
	
	void LateUpdate ()
	{
		if(activeEffect != null) {
			
			activeEffect.transform.position = transform.position + skidmarkDist;
		}
		// Wheel speed in units per second, from the position change since the last frame; a
		// magnitude is never negative.
		accMag = ((transform.position - lastPosition)/Time.deltaTime).magnitude;
		// Speed as a fraction of GM.maxVel, clamped to 1. For example, 10 at maxVel 40 gives 0.25.
		accMagRel = Mathf.Clamp(accMag/GM.maxVel, -1, 1);
		if(accMag<0) accMag*=-1;
		lastPosition = transform.position;
	}
}
