/*
 * Shows the main car's current lap. The text is rewritten only when the lap differs from the one
 * last shown, and only while that value is below GM.laps.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LapCounter : MonoBehaviour {

	private TextMesh text ;
	private Car car ;
	private int lap = -1;
	
	void Awake () {
		text = GetComponent<TextMesh>();
	}
	
	void Start () {
		car = GM.mainCar;
	}
	
	// Update is called once per frame
	void Update () {
		if(lap!=car.lap && lap < GM.laps)
		{
			text.text = car.lap.ToString();
			lap = car.lap;
		}
	}
}
