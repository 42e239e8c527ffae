/*
 * Implements a turbo pickup that falls into place from 20 units up. AnimStart waits one second,
 * then sets up the fall and enables the collider. Update computes y = yStart + ½gt², which with g
 * = -9.81 is about 4.9 units lower after 1 s, and stops at 0.3 above the target. Before the first
 * AnimStart, both y values are zero, so Update does nothing.
 */
using UnityEngine;
using System.Collections;

public class TurboIten : Iten
{
	private float yStart;
	private float yDest;
	private float yCurr;
	private float fallTime;
    
    void Start()
    {
        Reposition();
    }
	
	public override IEnumerator AnimStart(Vector3 pos)
	{
		transform.position = pos + Vector3.up * 20;
		yield return new WaitForSeconds(1.0f);
		yDest = pos.y + 0.3f;
		fallTime = 0;
		yCurr = yStart = pos.y + 20;
		collider.enabled = true;
	}

	public override IEnumerator AnimEnd()
	{		
        // Waits one frame before calling Reposition.
        yield return 0;
        Reposition();
    }
	
	void Update()
	{
		if(yCurr - yDest > 0)
		{
			yCurr = yStart + 0.5f * Physics.gravity.y * fallTime * fallTime;
			fallTime += Time.deltaTime;
			Vector3 pos = transform.position;
			if(yCurr - yDest > 0)
			{
				pos.y = yCurr;
			}
			else
			{
				pos.y = yDest;
			}
			transform.position = pos;
		}
	}
}
