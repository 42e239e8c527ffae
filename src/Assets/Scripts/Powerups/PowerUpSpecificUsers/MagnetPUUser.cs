/*
 * Stores the Car from its parent; Release spawns the release prefab, initialises its MagnetActive
 * with that car and destroys the held item.
 */
using UnityEngine;

public class MagnetPUUser : PowerUpUser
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
        MagnetActive ma = go.GetComponent<MagnetActive>();
        ma.InitPowerUp(p);
        Destroy(gameObject);
    }
}
