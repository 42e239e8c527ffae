/*
 * Reparents this object to the main car at start and centers it on the car's origin.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour {
	
	public BlobShadow (){}
	
	// Use this for initialization
	void Start () {
		transform.parent = GM.mainCar.transform;
		transform.localPosition = Vector3.zero;
	}
}
