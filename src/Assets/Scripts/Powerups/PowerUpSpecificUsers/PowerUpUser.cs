/*
 * Base for a power-up a car holds before using it. Create instantiates a prefab from GM.powerUps,
 * lets the subclass Attach it to the parent, then runs ActivateRelease. ActivateRelease hides the
 * renderers for GM.POWERUP_WAIT seconds and only then sets CanRelease. Subclasses override Attach
 * and Release to choose where the item sits, its releaseDirection and what a release spawns.
 */
using UnityEngine;
using System.Collections;

public class PowerUpUser : MonoBehaviour
{
    bool canRelease;
    protected int releaseDirection;

    public static PowerUpUser Create(int index, Transform parent, Vector3 offset)
    {
        if (GM.powerUps == null)
            return null;
        // Out-of-range indexes are clamped: with four prefabs, 7 becomes 3 and -2 becomes 0.
        index = Mathf.Clamp(index, 0, GM.powerUps.Length - 1);
        if (GM.powerUps[index] == null)
            return null;

        GameObject go = Instantiate(GM.powerUps[index]) as GameObject;
        PowerUpUser ret = go.GetComponent<PowerUpUser>();
        if (ret == null)
            return null;
        ret.CanRelease = false;
        ret.Attach(parent, offset);
        ret.StartCoroutine(ret.ActivateRelease());
        return ret;
    }
    
    IEnumerator ActivateRelease()
    {
        // Only this object's renderer and those of its direct children are hidden; deeper
        // descendants stay visible.
        if (renderer != null)
            renderer.enabled = false;

        foreach (Transform c in transform)
            if (c.renderer != null)
                c.renderer.enabled = false;

        yield return new WaitForSeconds(GM.POWERUP_WAIT);

        if (renderer != null)
            renderer.enabled = true;

        foreach (Transform c in transform)
            if (c.renderer != null)
                c.renderer.enabled = true;

        canRelease = true;
    }

    protected virtual void Attach(Transform parent, Vector3 offset)
    {
        transform.parent = parent;
        transform.localPosition = offset;
    }

    public virtual void Release()
    {
        StopAllCoroutines();
        transform.parent = null;
    }

    public void DestroyPU()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }

    public bool CanRelease { get { return canRelease; } set { canRelease = value; } }
    public int ReleaseDirection { get { return releaseDirection; } }
}
