/*
 * Builds a tire track as a strip mesh. Each AddPoint appends a pair of vertices across the
 * direction of travel, with UVs and per-vertex alpha. From the second call on, it also adds two
 * triangles joining the new pair to the previous one. Release recalculates bounds and starts a
 * timer; Update destroys the object once more than 5 seconds have passed and it is not visible.
 */
using UnityEngine;

public class TireTrack : MonoBehaviour {
	
	public float scale = 0.5f;
	
	private Mesh mesh;
	
	private MeshFilter filter;
	
	private int meshSize;
	
	private bool isFree;
	
	private float startCount;
	// Use this for initialization
	void Awake () {
		mesh = new Mesh();
		filter = GetComponent<MeshFilter>();
		filter.mesh = mesh;
		isFree=false;
	}
	
	void Update () {
		if(isFree) {
			if(Time.time - startCount > 5f && !renderer.isVisible) {
				Destroy(gameObject);
			}
		}
	}
	
	public void Release () {
		isFree = true;
		startCount = Time.time;
		mesh.RecalculateBounds();
	}
	
	public void AddPoint (Vector3 point, Vector3 normal, Vector3 dir, float alpha) {
		Vector3[] verts = mesh.vertices;
		int len = verts.Length;
		
		System.Array.Resize<Vector3>(ref verts, len + 2);
		
		// The cross product of travel direction and surface normal lies across the track, so scale
		// is the half-width.
		Vector3 side = Vector3.Cross(dir, normal).normalized * scale;
		
		verts[len+0] = side + point;
		verts[len+1] = -side + point;
		
		mesh.vertices = verts;
		
		Vector2[] uvs = mesh.uv;
		
		System.Array.Resize<Vector2>(ref uvs, verts.Length);
		
		// The V coordinate grows 0.05 per existing vertex, so the texture repeats along the track.
		float uv = len * 0.05f;
		
		uvs[len+0] = new Vector2(0, uv);
		uvs[len+1] = new Vector2(1, uv);
		
		mesh.uv = uvs;
		
		if(meshSize != 0) {
			int[] tris = mesh.triangles;
			System.Array.Resize<int>(ref tris, tris.Length + 6);
			
			// On the second call meshSize is 1 and v is 0, so the quad uses vertices 0,2,3 and
			// 0,3,1, joining the first pair to the new pair.
			int v = meshSize - 1;
			
			tris[v * 6 + 0] = v*2 + 0;
			tris[v * 6 + 1] = v*2 + 2;
			tris[v * 6 + 2] = v*2 + 3;
			
			tris[v * 6 + 3] = v*2 + 0;
			tris[v * 6 + 4] = v*2 + 3;
			tris[v * 6 + 5] = v*2 + 1;
			
			mesh.triangles = tris;
		}
		
		Color[] addcol = mesh.colors;
		System.Array.Resize<Color>(ref addcol, verts.Length);
		// Both new vertices get white with the given alpha; the resize keeps the earlier colors.
		addcol[addcol.Length-1] = addcol[addcol.Length-2] = new Color(1, 1, 1, alpha);
		mesh.colors = addcol;
		
		filter.mesh = mesh;
		meshSize++;
	}
	
}
