/*
 * Spins the object and bobs it up and down, but only while it is visible.
 */
using UnityEngine;

public class PowerUpAnim : MonoBehaviour
{
	public float speedRotation = 5;
	public float speedHover = 180;
	public float height = 0.5f;
	
	private float angle = 0;
	private Vector3 oPos;
	
	void Start()
	{
		oPos = transform.position;
	}
	
	void Update()
	{
		if(renderer.isVisible)
		{
			transform.Rotate(Vector3.up * speedRotation * Time.deltaTime, Space.World);
			// Because the cosine runs from -1 to 1, the lift ranges from 0 to twice height above
			// the start; with height 0.5, that is 0 to 1.
			transform.position = oPos + Vector3.up * Mathf.Cos(angle * Mathf.Deg2Rad) * height
				+ Vector3.up * height;
			angle += speedHover * Time.deltaTime;
		}
	}
}
