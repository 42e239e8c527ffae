/*
 * Moves an object along the main path by chasing an AITarget created for it. It keeps its starting
 * displacement from the closest path point and, once half a second has passed, steers away from
 * cars within 5 units.
 */
using UnityEngine;

public class ObjectFollowPath : MonoBehaviour
{
    public float speed = 1.0f;
    public Vector3 offset = Vector3.up;
    Vector3 direction;
    AITarget aiTarget;
    float startTime;

    void Start()
    {
        aiTarget = AITarget.Create(GM.mainPath, transform);
        direction = transform.forward;
        // Example: starting 2 units left of the closest point gives an offset of one unit up plus
        // 2 units left.
        offset += transform.position - AITarget.FindClosestPoint(transform.position);
        startTime = Time.time;
    }

    void Update()
    {
        Vector3 norms = Vector3.zero;
        if (Time.time - startTime > 0.5f)
        {
            int c = 0;
            foreach (Car car in GM.cars)
            {
                float dis = Vector3.Distance(car.transform.position, transform.position);
                if (dis < 5.0f)
                {
                    c++;
                    // A car 3 units away adds its unit direction times 0.2; the average over
                    // nearby cars is subtracted from the heading, which turns the object away from
                    // them.
                    norms += Vector3.Normalize(car.transform.position - transform.position)*(5-dis)*0.1f;
                }
            }
            if (c > 0)
                norms /= c;
        }

        direction = Vector3.Normalize(aiTarget.transform.position + offset - transform.position - norms);
        transform.position += direction * Time.deltaTime * speed;
    }

    void LateUpdate()
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * speed);
    }

    void OnDestroy()
    {
        if (aiTarget != null)
        {
            aiTarget.enabled = false;
            Destroy(aiTarget.gameObject);
        }
    }
}
