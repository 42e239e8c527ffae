/*
 * Carries an anchor on the car at half the given offset plus 0.3 up, and on release drops the
 * release prefab onto the ground below it.
 */
using UnityEngine;

public class AnchorPUUser : PowerUpUser
{
    public GameObject release;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        transform.parent = parent;
        transform.localPosition = offset * 0.5f + Vector3.up * 0.3f;
        releaseDirection = -1;
    }

    public override void Release()
    {
        RaycastHit hit;
        Vector3 pos = transform.position;
        Quaternion rot = transform.rotation;
        // Casts 10 units down from 5 above and hits only layer 9; on a hit the prefab sits at the
        // hit point tilted to the surface normal, otherwise at the current pose, raised 0.75 in
        // both cases.
        if (Physics.Raycast(transform.position + Vector3.up * 5, Vector3.down, out hit, 10, 1 << 9))
        {
            pos = hit.point;
            rot = Quaternion.FromToRotation(Vector3.up, hit.normal);
        }
        Instantiate(release, pos + Vector3.up * 0.75f, rot);
        Destroy(gameObject);
    }
}
