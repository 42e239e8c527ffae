using UnityEngine;

public class ItenSegmentDefinition : MonoBehaviour
{
    public class Pair
    {
        public Vector3 p;
        public Transform t;
        public int l, s;
        public Pair(Vector3 position, Transform trans, int line, int segment)
        {
            p = position;
            t = trans;
            l = line;
            s = segment;
        }
    }
    public Pair[,] grid;

    public void CalculatePoints()
    {
        int LINES = ItenSegment.LINES;
        int SEGMENTS = ItenSegment.SEGMENTS;

        grid = new Pair[LINES, SEGMENTS];

        float x = ((float)LINES * 0.5f) - 0.5f;
        float z = ((float)SEGMENTS * 0.5f) - 0.5f;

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
            Pair pi = null;
            foreach (Pair pr in grid)
            {
                float aux = Vector3.Distance(pr.p, tr.localPosition);
                if (aux < dist)
                {
                    dist = aux;
                    pi = pr;
                }
            }

            if (pi == null) continue;
            pi.t = tr;
        }
    }
}
