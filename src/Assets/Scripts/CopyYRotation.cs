/*
 * Each frame copies the parent's world Euler angles onto this object.
 */
using UnityEngine;

public class CopyYRotation : MonoBehaviour 
{
	public Transform parent;
	
	void Update () 
	{
		transform.eulerAngles = parent.eulerAngles;
	}
}
