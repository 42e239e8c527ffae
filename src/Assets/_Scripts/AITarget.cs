using UnityEngine;

/// <summary> Objetivo que corre por un camino cerrado por delante de quien lo sigue (y por un atajo mientras va por él). </summary>
public class AITarget : MonoBehaviour
{
	const float LOOK_AHEAD = 3f;	// distancia por delante del seguidor, sobre el camino
	
	private Vector3[] path;
	private Transform follower;
	private RaceRanking.Shortcut[] shortcuts;
	[HideInInspector]
	public Vector3 wheel;	// hacia donde apunta el volante del seguidor
	
	public static AITarget Create(Vector3[] path, Transform follower, RaceRanking.Shortcut[] shortcuts = null)
	{
		GameObject go = new GameObject("AITarget");
		AITarget target = go.AddComponent<AITarget>();
		target.path = path;
		target.follower = follower;
		target.shortcuts = shortcuts;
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
		
		Vector3 target = Ahead(path, null);
		
		// por un atajo mientras el seguidor va por él, o desde su inicio si el volante apunta más a su checkpoint que al siguiente del camino principal
		if(shortcuts != null)
		{
			Collider last = follower.GetComponent<Car>().lastCollider;
			Collider next = GM.checkPoints[(System.Array.IndexOf(GM.checkPoints, last) + 1) % GM.checkPoints.Length];
			foreach(RaceRanking.Shortcut s in shortcuts)
			{
				if(System.Array.IndexOf(s.checkPoints, last) >= 0 || (last == s.start && WheelAngle(s.checkPoints[0]) < WheelAngle(next)))
					target = Ahead(s.path, s);
			}
		}
		
		transform.position = target;
	}
	
	float WheelAngle(Collider checkPoint)
	{
		return Vector3.Angle(checkPoint.transform.position - follower.position, wheel);
	}
	
	// punto a LOOK_AHEAD por delante del seguidor sobre el camino (el de un atajo sigue al final por donde se reincorpora)
	Vector3 Ahead(Vector3[] along, RaceRanking.Shortcut shortcut)
	{
		int i;
		Vector3 pos = ClosestPoint(along, follower.position, out i, shortcut == null);
		float left = LOOK_AHEAD;
		
		for(int k = 0; k < along.Length; k++)
		{
			if(shortcut != null && i + 1 >= along.Length)
			{
				along = shortcut.backPath;
				i = shortcut.backIndex;
				shortcut = null;
			}
			Vector3 next = along[(i + 1) % along.Length];
			float d = Vector3.Distance(pos, next);
			if(d >= left)
			{
				pos += (next - pos) * (left / d);
				break;
			}
			left -= d;
			pos = next;
			i = (i + 1) % along.Length;
		}
		
		return pos;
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
	
	// punto más cercano sobre el camino (cerrado o no) y el índice del tramo (path[i] -> path[i+1]) donde está
	private static Vector3 ClosestPoint(Vector3[] path, Vector3 position, out int segment, bool closed = true)
	{
		Vector3 closest = path[0];
		float closestDist = float.MaxValue;
		segment = 0;
		for(int i = 0; i < (closed ? path.Length : path.Length - 1); i++)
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
