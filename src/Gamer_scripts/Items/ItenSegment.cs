/*
 * A track segment that registers with SegmentManager and precomputes a LINES by SEGMENTS (4 by 16)
 * grid of local positions, bent sideways by curve and vertically by curveY. SetSegment spawns each
 * item of a definition prefab at its matching cell as a child, turned 90 degrees from the
 * segment's yaw. Clear destroys everything SetSegment spawned.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItenSegment : MonoBehaviour
{
	public static readonly int LINES = 4;
	public static readonly int SEGMENTS = 16;

	private Vector3[,] grid;

	public float curve;
    public float curveY;
	[HideInInspector]
	public int closestPoint;

	private List<GameObject> objs = new List<GameObject>();
    public float distX = 1, distZ = 1;

	void Awake()
	{
		SegmentManager.AddSegment(this);
		this.CalculatePoints();
	}

	public void Clear()
	{
		foreach(GameObject o in objs)
			Destroy(o);
		objs.Clear();
	}

	public void SetSegment(GameObject seg)
	{
        ItenSegmentDefinition def = seg.GetComponent<ItenSegmentDefinition>();
        // Builds the definition's grid lazily on first use.
        if (def.grid == null) def.CalculatePoints();

        foreach (ItenSegmentDefinition.Pair p in def.grid)
        {
            if (p.item == null) continue;

            GameObject obj = Instantiate(p.item.gameObject) as GameObject;
            obj.transform.parent = transform;
            Vector3 ang = obj.transform.eulerAngles;
            ang.y = transform.eulerAngles.y + 90;
            obj.transform.eulerAngles = ang;
            obj.transform.localPosition = grid[p.line, p.segment];
            objs.Add(obj);
        }
	}

	private void CalculatePoints()
	{
		this.grid = new Vector3[LINES,SEGMENTS];

        float x = distX / LINES;
        float z = distZ / SEGMENTS;

        // Centres the cells; for example, distX = 1 gives x = 0.25 and columns at -0.375, -0.125,
        // 0.125 and 0.375.
        float dcx = distX * 0.5f - x * 0.5f;
        float dcz = distZ * 0.5f - z * 0.5f;

		// The offset starts at -curve/2 and rises by curve/16 each row, so its square forms a
		// parabola; with curve = 1, row 0 shifts 0.19, row 7 shifts 0 and row 15 shifts 0.25.
		float dc = curve * -0.5f;
		float cz = curve/SEGMENTS;

        float dcy = curveY * -0.5f;
        float cy = curveY / SEGMENTS;

		for(int i = 0; i < SEGMENTS; i++)
		{
            dc += cz;
            float dcAf = Mathf.Pow(dc, 2);
            // Squaring loses the sign, so it is restored for a negative curve.
            if (curve < 0) dcAf *= -1;

            dcy += cy;
            float dcyAf = Mathf.Pow(dcy, 2);
            if (curveY < 0) dcyAf *= -1;

			for(int j = 0; j < LINES; j ++)
			{
                grid[j, i] = new Vector3(x * j - dcx + dcAf, dcyAf, z * i - dcz);
			}
		}
	}
}
