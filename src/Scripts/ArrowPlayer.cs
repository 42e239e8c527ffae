/*
 * Shows a GUI arrow above the main car once the start animation ends. Awake hides the arrow and
 * subscribes to GM.EndStartAnimation. Animate shows it, fades it out after duration and destroys
 * it one second after that fade begins. LateUpdate maps the car's screen position into the GUI
 * camera and bounces the arrow down onto it.
 */
using UnityEngine;

public class ArrowPlayer : MonoBehaviour {
	
	public Camera guiCam;
	
	private float time;
	
	public float duration = 2;
	
	void Awake ()
	{
		GM.EndStartAnimation+=Animate;
		gameObject.SetActive(false);
	}
	
	void OnDestroy () {
		GM.EndStartAnimation-=Animate;
	}
	
	void Animate () {
		time = 0;
		gameObject.SetActive(true);
		Destroy(gameObject, duration+1);
		iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", 0.75f, "delay", duration));
	}
	
	void LateUpdate () {
		// Projects a point 0.8 units above the car through the active camera to screen space, then
		// back into world space through the GUI camera at depth 9.5.
		Vector3 v = Camera.allCameras[GM.GetCamIndex].WorldToScreenPoint(GM.mainCar.transform.position + Vector3.up * 0.8f);
		v.z = 9.5f;
		v = guiCam.ScreenToWorldPoint(v);
		if(time < duration) {
			// For the first duration seconds the arrow drops from 4 units above its resting point
			// with a bounce.
			v.y = BounceEaseOut(v.y + 4, v.y, time, duration);
		}
		transform.position = v;
		time+=Time.deltaTime;
	}
	
	/// <summary>
	/// Piecewise quadratic bounce on time normalized by duration. Time 0 returns start; at time
	/// equal to duration the last branch gives 7.5625 × (1 − 2.625/2.75)² + 0.984375 = 1, so it
	/// returns end.
	/// </summary>
	public static float BounceEaseOut(float start, float end, float time, float duration) {
		if((time/=duration) < (1f/2.75f)) {
			return (end-start)*(7.5625f*time*time) + start;
		} else if (time < (2f/2.75f)) {
			return (end-start)*(7.5625f*(time-=(1.5f/2.75f))*time + 0.75f) + start;
		} else if (time < (2.5f/2.75f)) {
			return (end-start)*(7.5625f*(time-=(2.25f/2.75f))*time + 0.9375f) + start;
		} else {
			return (end-start)*(7.5625f*(time-=(2.625f/2.75f))*time + 0.984375f) + start;
		}
	}
}
