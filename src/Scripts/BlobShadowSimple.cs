/*
 * Keeps a blob shadow under a car other than the main one. It destroys itself when attached to the
 * main car. Otherwise each LateUpdate raycasts down from the car and places and orients the shadow
 * on the hit surface.
 */
using UnityEngine;

public class BlobShadowSimple : MonoBehaviour {

	public Car car; 

	public BlobShadowSimple (){}
	
	// Use this for initialization
	void Start () {

		if(car == GM.mainCar) {
			Destroy(gameObject);
			return;
		}
	}
	
	void LateUpdate ()
	{
		RaycastHit hit;
		if(Physics.Raycast(car.transform.position, Vector3.down , out hit, 512)) {
			transform.position = hit.point + Vector3.up * 0.075f;
			// Points the back axis along the surface normal, then adds the car's yaw so the shadow
			// turns with the car.
			transform.rotation = Quaternion.FromToRotation(Vector3.back, hit.normal);
			Vector3 e = transform.eulerAngles;
			e.y += car.transform.eulerAngles.y;
			transform.eulerAngles = e;
		}
	}
}
