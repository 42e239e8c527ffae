/*
 * Moves this object along the looped shared path GM.mainPath, keeping the sideways distance and
 * the ground clearance it had when it spawned. Start measures both values and finds the nearest
 * path point. CalculateNext then picks each following target beside the path, and Update steers
 * toward the current target at constant speed.
 */
using UnityEngine;

public class FollowPath : MonoBehaviour
{
	private float offset;
	private float height;
	private Vector3[] path;
	private int length;
	private int closestIndex;
	private Vector3 dest = Vector3.zero;
	public float speed = 10;

	void Start()
	{
		path = GM.mainPath;
		length = path.Length;

		RaycastHit hit;
		// Probe the ground by casting down up to 10 units from half a unit above, against layer 9
		// only; if nothing is found, the object removes itself before any other state is set.
		if(!Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out hit, 10, 1<<9))
		{
			Destroy(gameObject);
			return;
		}
		Vector3 pos = hit.point;
		// The clearance above ground stays between 0.25 and 0.75 for the whole trip.
		height = Mathf.Clamp(transform.position.y - pos.y, 0.25f, 0.75f);
		float closestDist = float.MaxValue;
		Vector3 closestPoint = Vector3.zero;
		for(int i = 0; i < length; i++)
		{
			Vector3 checkPoint = path[i];
			float m = (checkPoint - pos).sqrMagnitude;
			if(m < closestDist)
			{
				closestDist = m;
				closestPoint = checkPoint;
				closestIndex = i;
			}
		}
		offset = Vector3.Distance(pos, closestPoint);
		CalculateNext();
		// Skip targets closer than 2 units, so the object does not begin by aiming at a point it
		// is already touching.
		while(Vector3.Distance(transform.position, dest) < 2.0f)
			CalculateNext();
	}

	void CalculateNext()
	{
		closestIndex++;
		// The index wraps around the loop: with 5 points, index 4 advances to 0, and its next
		// point is 1.
		if(closestIndex >= length) closestIndex -= length;
		Vector3 p1 = path[closestIndex];
		int next = closestIndex + 1;
		if(next >= length) next -= length;
		// The first operand reduces to Vector3.up, so the cross product is a horizontal vector
		// perpendicular to the segment. Its sign is then set to point toward the side the object
		// is currently on.
		Vector3 cross = Vector3.Cross(p1 + Vector3.up - p1, path[next] - p1);
		cross /= cross.magnitude;
		cross *= Mathf.Sign(Vector3.Dot(cross, transform.position - p1));
		Vector3 curr = p1 + cross * offset;

		RaycastHit hit;		
		// If there is no ground under the target, the point on the path offset is used unchanged.
		if(!Physics.Raycast(curr + Vector3.up * 0.5f, Vector3.down, out hit, 10, 1<<9))
			hit.point = curr;
		dest = hit.point + Vector3.up * height;
	}
	
	void Update()
	{
		// This is a loop rather than a single check, so several close targets can be passed in one
		// frame.
		while(Vector3.Distance(transform.position, dest) < 1.0f)
			CalculateNext();
		transform.position += Vector3.Normalize(dest - transform.position) * Time.deltaTime * speed;
	}
}
