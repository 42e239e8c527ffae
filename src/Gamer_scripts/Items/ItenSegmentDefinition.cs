/*
 * Maps a prefab's child transforms onto the same 4 by 16 grid that ItenSegment uses.
 * CalculatePoints lays out unit-spaced cell centres around the origin, then assigns each child to
 * the cell nearest its local position. When two children share a nearest cell, the later child
 * replaces the earlier one.
 */
using UnityEngine;

public class ItenSegmentDefinition : MonoBehaviour
{
    public class Pair
    {
        public Vector3 position;
        public Transform item;
        public int line, segment;
        public Pair(Vector3 position, Transform trans, int line, int segment)
        {
            this.position = position;
            item = trans;
            this.line = line;
            this.segment = segment;
        }
    }
    public Pair[,] grid;

    public void CalculatePoints()
    {
        int LINES = ItenSegment.LINES;
        int SEGMENTS = ItenSegment.SEGMENTS;

        grid = new Pair[LINES, SEGMENTS];

        // Centres cells at x from -1.5 to 1.5 and z from -7.5 to 7.5.
        float x = (LINES * 0.5f) - 0.5f;
        float z = (SEGMENTS * 0.5f) - 0.5f;

        for (int i = 0; i < SEGMENTS; i++)
        {
            for (int j = 0; j < LINES; j++)
            {
                grid[j, i] = new Pair(new Vector3(j - x, 0, i - z), null, j, i);
            }
        }

        foreach (Transform tr in transform)
        {
            float dist = float.MaxValue;
            Pair closest = null;
            // Linear search over all 64 cells for each child.
            foreach (Pair pr in grid)
            {
                float aux = Vector3.Distance(pr.position, tr.localPosition);
                if (aux < dist)
                {
                    dist = aux;
                    closest = pr;
                }
            }

            if (closest == null) continue;
            closest.item = tr;
        }
    }
}
