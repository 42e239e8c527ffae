/*
 * Each LateUpdate moves this object to 5 units ahead of the target horizontally while keeping its
 * own height.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {

	public Transform target;
	void LateUpdate () {
		Vector3 v = transform.position;
		transform.position = target.position + target.forward * 5;
		Vector3 v2 = transform.position;
		v2.y = v.y;
		transform.position = v2;
	}
}
