/*
 * Watches the main car's turbo count. On each change it waits 0.4 s, shows "x" plus the count
 * (blank below two) and punches the scale.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TextMesh))]
public class TurboCounter : MonoBehaviour 
{
	private TextMesh text;
	private Car car;

	private int lastTurbo = -1;
	// Use this for initialization
	void Awake () 
	{
		this.text = this.GetComponent<TextMesh>();
	}

	void Start()
	{
		this.car = GM.mainCar;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(this.car.turbos != this.lastTurbo)
		{
			this.lastTurbo = this.car.turbos;
			// Cancelling the pending delay means rapid changes show only the latest count.
			StopAllCoroutines ();
			StartCoroutine(this.WaitEndAnim());
		}
	}

	IEnumerator WaitEndAnim()
	{
		yield return new WaitForSeconds(.4f);
		this.text.text = lastTurbo < 2 ? string.Empty : "x"+lastTurbo;
        iTween.PunchScale(gameObject, Vector3.one, 1f);
	}
}
