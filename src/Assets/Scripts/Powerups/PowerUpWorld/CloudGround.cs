/*
 * Cloud resting on the track: it scales in from zero over 0.4 seconds, keeps its collider off for
 * 0.25 seconds, and on Activate starts a CloudActive on the car and bursts into its child pieces.
 */
using UnityEngine;
using System.Collections;

public class CloudGround : PowerUpGround
{
    public GameObject activate;

    IEnumerator Start()
    {
        Vector3 oScale = transform.localScale;
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", oScale, "time", 0.4f, "easetype", iTween.EaseType.easeOutElastic));
        collider.enabled = false;
        yield return new WaitForSeconds(0.25f);
        collider.enabled = true;
    }

    public override PowerUpActive Activate(Car car)
    {
        GameObject pu = Instantiate(activate, transform.position, transform.rotation) as GameObject;
        Destroy(gameObject, 5);
        CloudActive cloud = pu.GetComponent<CloudActive>();
        cloud.InitPowerUp(car);
        collider.enabled = false;
        rigidbody.isKinematic = true;
        // Each child gets its collider and physics back and an explosion force of 200 from this
        // centre with radius 10; the emptied parent goes kinematic and is destroyed 5 seconds
        // later.
        foreach (Transform c in transform)
        {
            c.collider.enabled = true;
            c.rigidbody.isKinematic = false;
            c.rigidbody.AddExplosionForce(200.0f, transform.position, 10.0f);
        }
        return cloud;
    }
}
