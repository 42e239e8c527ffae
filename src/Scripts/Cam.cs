/*
 * Follows the main car from behind and above in LateUpdate. It keeps the car's last level heading
 * and eases the follow distance toward the one picked through GM.FarCamZoom. It then eases its own
 * position toward a point that far back and half that high, looking just above the car.
 */
using UnityEngine;

/// <summary> Cámara de carrera: sigue al coche del jugador desde detrás y arriba. </summary>
public class Cam : MonoBehaviour {
	
	public enum Zoom { close, far, normal }
	
	private const float CLOSE = 1f;		// distancias detrás del coche
	private const float NORMAL = 1.5f;
	private const float FAR = 2.5f;
	private const float SMOOTH = 5f;
	
	private float distance = NORMAL;
	private float wantedDistance = NORMAL;
	private Vector3 dir = Vector3.forward;
	
	void Awake () {
		GM.FarCamZoom += SetZoom;
	}
	
	void OnDestroy () {
		GM.FarCamZoom -= SetZoom;
	}
	
	void SetZoom (Zoom zoom) {
		switch(zoom) {
		case Zoom.close:
			wantedDistance = CLOSE;
			break;
		case Zoom.far:
			wantedDistance = FAR;
			break;
		case Zoom.normal:
			wantedDistance = NORMAL;
			break;
		}
	}
	
	void LateUpdate () {
		if(GM.mainCar == null) return;
		
		Transform car = GM.mainCar.transform;
		Vector3 forward = car.forward;
		forward.y = 0f;
		// When the car points almost straight up or down, the previous heading is kept, so the
		// camera does not swing around.
		if(forward.sqrMagnitude > 0.001f) {
			dir = forward.normalized;
		}
		
		// At 60 frames a second this is about 0.083, so each frame closes roughly a twelfth of the
		// gap.
		float t = Mathf.Clamp01(Time.deltaTime * SMOOTH);
		distance = Mathf.Lerp(distance, wantedDistance, t);
		
		Vector3 wanted = car.position - dir * distance + Vector3.up * distance * 0.5f;
		transform.position = Vector3.Lerp(transform.position, wanted, t);
		transform.LookAt(car.position + Vector3.up * 0.25f);
	}
}
