/*
 * In the editor, draws a gizmo line to other, coloured by the side it lies on: left blue, right
 * red, back yellow, front green. The side comes from whichever of local x and z has the larger
 * magnitude, and ties go to back or front. For back or front, a small sphere one unit behind or
 * ahead marks a target almost straight behind or ahead. A larger sphere one unit up marks a target
 * closer than 5 units.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestDirection : MonoBehaviour
{
    public Transform other;
    /// <summary>
    /// Only read within the same OnDrawGizmos call that sets it.
    /// </summary>
    Side side;

    enum Side { left, right, back, front }

    void OnDrawGizmos()
    {
        if (!other)
            return;

        // Normalizing means the 0.975 checks test direction only. For example, a local position of
        // (0, 0, -10) gives z = -1, which counts as straight behind. Because y counts toward the
        // length, a target high above gets small x and z.
        Vector3 localPos = transform.InverseTransformPoint(other.position).normalized;
        if (Mathf.Abs(localPos.x) > Mathf.Abs(localPos.z))
        {
            if (localPos.x < 0)
            {
                side = Side.left;
            }
            else
            {
                side = Side.right;
            }
        }
        else
        {
            if (localPos.z < 0)
            {
                side = Side.back;
            }
            else
            {
                side = Side.front;
            }
        }

        float distance = Vector3.Distance(transform.position, other.position);
        switch (side)
        {
            case Side.left:
                Gizmos.color = Color.blue;
                break;

            case Side.right:
                Gizmos.color = Color.red;
                break;

            case Side.back:
                Gizmos.color = Color.yellow;
                if (localPos.z < -0.975f)
                {
                    Gizmos.DrawSphere(transform.position - transform.forward, 0.2f);
                }

                if (distance < 5)
                {
                    Gizmos.DrawSphere(transform.position + transform.up, 0.3f);
                }
                break;

            case Side.front:
                Gizmos.color = Color.green;
                if (localPos.z > 0.975f)
                {
                    Gizmos.DrawSphere(transform.position + transform.forward, 0.2f);
                }

                if (distance < 5)
                {
                    Gizmos.DrawSphere(transform.position + transform.up, 0.3f);
                }
                break;
        }
        Gizmos.DrawLine(transform.position, other.position);
    }
}
