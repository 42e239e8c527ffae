/*
 * Stores the Car on its parent and, on release, spawns the release prefab and starts its
 * DoubleActive on that car; releaseDirection is never set here, so it stays 0.
 */
using UnityEngine;

public class DoublePUUser : PowerUpUser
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
        DoubleActive da = go.GetComponent<DoubleActive>();
        da.InitPowerUp(p);
        Destroy(gameObject);
    }
}
