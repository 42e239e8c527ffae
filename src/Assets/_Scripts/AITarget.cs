using UnityEngine;

/// <summary> Objetivo que corre por un camino cerrado por delante de quien lo sigue. </summary>
public class AITarget : MonoBehaviour
{
	const float LOOK_AHEAD = 3f;	// distancia por delante del seguidor, sobre el camino
	
	private Vector3[] path;
	private Transform follower;
	
	public static AITarget Create(Vector3[] path, Transform follower)
	{
		GameObject go = new GameObject("AITarget");
		AITarget target = go.AddComponent<AITarget>();
		target.path = path;
		target.follower = follower;
		target.Place();
		return target;
	}
	
	void Update()
	{
		if(follower == null)
		{
			Destroy(gameObject);
			return;
		}
		Place();
	}
	
	void Place()
	{
		if(path == null || path.Length == 0) return;
		
		int i;
		Vector3 pos = ClosestPoint(path, follower.position, out i);
		float left = LOOK_AHEAD;
		
		for(int k = 0; k < path.Length; k++)
		{
			Vector3 next = path[(i + 1) % path.Length];
			float d = Vector3.Distance(pos, next);
			if(d >= left)
			{
				pos += (next - pos) * (left / d);
				break;
			}
			left -= d;
			pos = next;
			i = (i + 1) % path.Length;
		}
		
		transform.position = pos;
	}
	
	public static int FindClosestIndexOnMainPath(Vector3 position)
	{
		Vector3[] path = GM.mainPath;
		int closest = 0;
		float closestDist = float.MaxValue;
		for(int i = 0; i < path.Length; i++)
		{
			float m = (path[i] - position).sqrMagnitude;
			if(m < closestDist)
			{
				closestDist = m;
				closest = i;
			}
		}
		return closest;
	}
	
	public static Vector3 FindClosestPoint(Vector3 position)
	{
		int i;
		return ClosestPoint(GM.mainPath, position, out i);
	}
	
	// punto más cercano sobre el camino cerrado y el índice del tramo (path[i] -> path[i+1]) donde está
	private static Vector3 ClosestPoint(Vector3[] path, Vector3 position, out int segment)
	{
		Vector3 closest = path[0];
		float closestDist = float.MaxValue;
		segment = 0;
		for(int i = 0; i < path.Length; i++)
		{
			Vector3 a = path[i];
			Vector3 ab = path[(i + 1) % path.Length] - a;
			float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(position - a, ab) / ab.sqrMagnitude) : 0f;
			Vector3 p = a + ab * t;
			float m = (p - position).sqrMagnitude;
			if(m < closestDist)
			{
				closestDist = m;
				closest = p;
				segment = i;
			}
		}
		return closest;
	}
}
