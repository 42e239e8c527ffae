using UnityEngine;

/// <summary>
/// Steers a wheel from TorqueLook's angle while that component is enabled, otherwise from the
/// horizontal input times 20. With a WheelSincronize on the object it sets that component's
/// steerAngle; under TorqueLook it lerps only while the collider is grounded. Without one, it eases
/// the local z rotation toward the starting angle plus the steer angle.
/// </summary>
public class SyncronizeRotation : MonoBehaviour {
	
	public TorqueLook look;
	// Use this for initialization
	
	void Start () {
		
		oRot = transform.localEulerAngles.z;
		wheel = GetComponent<WheelSincronize>();
	}
	
	private float oRot;

	private WheelSincronize wheel;
	void Update () {
		
		if(look.enabled) {
			if(wheel!=null) {
				if(wheel.CorrespondingCollider.isGrounded) {
					wheel.steerAngle = Mathf.Lerp(wheel.steerAngle, look.angle, Time.deltaTime);
				}
			}
			else {
				Vector3 v = transform.localEulerAngles;
				// DeltaAngle gives the shortest signed offset, so the lerp never swings the long
				// way around 360 degrees.
				v.z += Mathf.DeltaAngle(v.z, oRot + look.angle);
				transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, v , Time.deltaTime * 5);
			}
		}
		else {
			if(wheel!=null) {
				wheel.steerAngle = Car.axisHorizontal * 20f;
			}
			else {
				Vector3 v = transform.localEulerAngles;
				v.z += Mathf.DeltaAngle(v.z, oRot + Car.axisHorizontal * 20);
				transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, v , Time.deltaTime * 5);
			}
		}
	}
}
