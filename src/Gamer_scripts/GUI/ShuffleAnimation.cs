/*
 * Spins two groups of renderers in opposite directions, fading each child by its depth relative to
 * a fixed point in front of the left group. When GM.SetPowerUpIcon fires while active, it shows
 * the left or right camera according to GM.lastTouchSide, then hides both after GM.POWERUP_WAIT.
 */
using UnityEngine;
using System.Collections;

public class ShuffleAnimation : MonoBehaviour 
{
    public float speed = 90 * 12;
    public Transform left, right;
    public GameObject camLeft, camRight;

    private Vector3 point;
	private Renderer[] list;

    void Awake()
    {
        GM.SetPowerUpIcon += SetPowerUpIcon;
    }

    void OnDestroy()
    {
        GM.SetPowerUpIcon -= SetPowerUpIcon;
    }

	// Use this for initialization
	void Start () 
	{
        point = left.position + Vector3.forward * 100 + Vector3.right * 0.5f;
		System.Collections.Generic.List<Renderer> l = new System.Collections.Generic.List<Renderer>(left.childCount + right.childCount); 
		foreach(Transform t in left)
			l.Add(t.renderer);
		foreach(Transform t in right)
			l.Add(t.renderer);
		list = l.ToArray();
        camRight.SetActive(false);
        camLeft.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		foreach (Renderer r in this.list) 
		{
			Color c = r.material.color;
			// Alpha grows with how far the fixed point lies along each child's local z, so
			// children turned toward it become opaque; for example, a local z of 40 gives alpha
			// 0.7.
			c.a = r.transform.InverseTransformPoint(point).z * 0.0175f;
			r.material.color = c;
		}

        left.Rotate(0, -speed * Time.deltaTime, 0);
        right.Rotate(0, speed * Time.deltaTime, 0);
	}

    void SetPowerUpIcon(int index)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        if (GM.lastTouchSide)
            camLeft.SetActive(true);
        else
            camRight.SetActive(true);
        // Restarting the timer means a newer icon is not hidden early by an older timer.
        StopAllCoroutines();
        StartCoroutine(Anim());
    }

    IEnumerator Anim()
    {
        yield return new WaitForSeconds(GM.POWERUP_WAIT);
        camRight.SetActive(false);
        camLeft.SetActive(false);
    }
}
