using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TextMesh))]
public class TurboCounter : MonoBehaviour 
{
	private TextMesh text;
	private Car c;

	private int lastTurbo = -1;
	// Use this for initialization
	void Awake () 
	{
		this.text = this.GetComponent<TextMesh>();
	}

	void Start()
	{
		this.c = GM.mainCar;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(this.c.turbos != this.lastTurbo)
		{
			this.lastTurbo = this.c.turbos;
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
