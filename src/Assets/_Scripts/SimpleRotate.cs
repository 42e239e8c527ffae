/*
 * Spins the object about the world axes at speed degrees per second while it is visible.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
	public Vector3 speed = Vector3.up;
	
	void Update()
	{
		if(renderer.isVisible)
			transform.Rotate(speed * Time.deltaTime, Space.World);
	}
}
