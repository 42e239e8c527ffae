/*
 * Trail-based skid mark that lives until released. After Release starts its timer, Update destroys
 * it once more than one second has passed and it is not visible, or after three seconds
 * regardless.
 */
using UnityEngine;

public class Skidmark : MonoBehaviour {
	
	private bool isFree;
	
	private float startCount;
	
	private TrailRenderer trail;
	
	// Use this for initialization
	void Awake () {
		trail = GetComponent<TrailRenderer>();
		isFree=false;
	}
	
	void Update () {
		if(isFree) {
			if(Time.time - startCount > 1f && !renderer.isVisible) {
				Destroy(gameObject);
			}
			
			if(Time.time - startCount > 3f) {
				Destroy(gameObject);
			}
		}
	}
	
	public void Release () {
		isFree = true;
		startCount = Time.time;
	}
	
	/// <summary>
	/// Write-only; sets both trail widths to the same value, so the mark has constant width.
	/// </summary>
	public float scale {
		set {trail.startWidth = trail.endWidth = value;}
	}
}
