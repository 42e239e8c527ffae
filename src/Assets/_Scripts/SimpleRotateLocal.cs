using UnityEngine;

/// <summary>
/// Spins the object about its own axes at speed degrees per second every frame.
/// </summary>
public class SimpleRotateLocal : MonoBehaviour 
{
	public Vector3 speed = Vector3.up;
	
	void Update()
	{
		transform.Rotate(speed * Time.deltaTime, Space.Self);
	}
}
