/*
 * Stores the car's transform and on release spawns the release prefab one unit ahead of it,
 * unrotated, then destroys itself.
 */
using UnityEngine;

public class WaterPUUser : PowerUpUser
{
    public GameObject release;
    Transform p;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        p = parent;
        releaseDirection = 1;
    }

    public override void Release()
    {
        Instantiate(release, p.position + p.forward, Quaternion.identity);
        Destroy(gameObject);
    }
}
