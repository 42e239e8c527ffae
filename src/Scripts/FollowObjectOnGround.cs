/*
 * Places this object 0.01 units above the ground directly below the main car whenever a downward
 * raycast hits within 512 units.
 */
using UnityEngine;

public class FollowObjectOnGround : MonoBehaviour {

	void LateUpdate () {
		if(GM.mainCar == null) return;
		RaycastHit hit;
		if(Physics.Raycast(GM.mainCar.transform.position, Vector3.down , out hit, 512)) {
			transform.position = hit.point + Vector3.up * 0.01f;
		}
	}
}
