/*
 * Logs the time each frame the mouse is held over this object's collider. In the editor it draws
 * itens spheres along an arc in the world Y/Z plane, coloured from blue to red.
 */
using UnityEngine;

//Select elements with swipe,by out
public class SwipeArc : MonoBehaviour
{
    public float min = 0;
    public float separationY = 1f;
    public float separationX = 1f;
    public int itens = 10;
    public float angle = 180f;
    public float normal = 100;

    void Update()
    {
        if (Mouse.State == Mouse.States.Holded)
        {
            if (Mouse.hasCollided(collider))
            {
                Debug.Log(Time.time);
            }
        }
    }

    void OnDrawGizmos()
    {
        // With normal 100, min becomes the start angle in degrees. For example, min 20 and angle
        // 180 give steps of (180-20)/10 = 16, so the spheres sit at 20 to 164 degrees and the last
        // one never reaches angle.
        float minAngle = min * normal * 0.01f;
        float managedAngle = (angle - minAngle) / itens;

        for (int index = 0; index < itens; index++)
        {
            float x = Mathf.Cos(Mathf.Deg2Rad * (managedAngle * index + min));
            float y = Mathf.Sin(Mathf.Deg2Rad * (managedAngle * index + min));

            Gizmos.color = Color.Lerp(Color.blue, Color.red, (float)index / (float)itens);
            Gizmos.DrawSphere(transform.position + new Vector3(0, x * separationY, y * separationX), 0.1f);
        }
    }
}
