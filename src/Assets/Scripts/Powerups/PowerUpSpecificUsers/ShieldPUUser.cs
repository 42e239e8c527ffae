/*
 * Stores the Car from its parent; Release spawns the release prefab, starts its ShieldActive on
 * that car and destroys the held item.
 */
using UnityEngine;

public class ShieldPUUser : PowerUpUser
{
    public GameObject release;
    Car p;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        p = parent.GetComponent<Car>();
    }

    public override void Release()
    {
        GameObject go = Instantiate(release) as GameObject;
        ShieldActive sa = go.GetComponent<ShieldActive>();
        sa.InitPowerUp(p);
        Destroy(gameObject);
    }
}
