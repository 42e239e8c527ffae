/*
 * Copies cam's rotation onto this object every frame, keeping it parallel to the view.
 */
using UnityEngine;

public class lookatcamera : MonoBehaviour {
	
	public Camera cam;

	void Update () 
	{
		transform.rotation = cam.transform.rotation;
	}
}
