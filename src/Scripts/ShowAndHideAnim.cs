/*
 * Animates an object with iTween: Show slides it back to a local position recorded on first use,
 * and Hide slides it away from that position. Whichever of the three methods runs first records
 * that resting position.
 */
using UnityEngine;

public class ShowAndHideAnim : MonoBehaviour 
{
	public iTween.EaseType ease = iTween.EaseType.linear;
	public float time = 1.0f;
	public float delay = 0.0f;
	public bool punchAtEnd = false;
	
	public iTween.EaseType hideEase = iTween.EaseType.linear;
	public Vector3 dest = Vector3.zero;
	public float hideTime = 1.0f;
	public float hideDelay = 0.0f;
	
	public Vector3 punchAmount = Vector3.one;
	public float punchTime = 0.5f;
	
	[HideInInspector]
	public Vector3 oPos;
	
	
	public bool setup = false;
	
	public bool specialMovement = false;
	
	public void Show()
	{
		if(!setup)
		{
			oPos = transform.localPosition;
			setup = true;
		}
		
		iTween.MoveTo(gameObject, iTween.Hash("position", oPos, "time", time, 
			"delay", delay, "easetype", ease, "islocal", true));
		
		if(punchAtEnd)
		{
			// The punch starts 0.1 s before the move ends, so time 1 with delay 0 gives a 0.9 s
			// delay.
			iTween.PunchScale(gameObject, iTween.Hash("amount", punchAmount, "time", punchTime, 
			"delay", (time+delay - 0.1f), "islocal", true));
		}
	}
	
	public void Hide()
	{
		if(!setup)
		{
			oPos = transform.localPosition;
			setup = true;
		}
		
		iTween.Stop(gameObject);
		
		Vector3 p;
		
		
		// With specialMovement, dest is an absolute local position. Otherwise dest is an offset
		// from oPos, so oPos (0,2,0) plus dest (5,0,0) hides the object at (5,2,0).
		if(specialMovement)
		{
			p = dest;
		}
		else
		{
			p = oPos+dest;
		}
		
		iTween.MoveTo(gameObject, iTween.Hash("position", p, "time", hideTime, 
			"delay", hideDelay, "easetype", hideEase, "islocal", true));
		
	}
	
	public void HideImd()
	{
		if(!setup)
		{
			oPos = transform.localPosition;
			setup = true;
		}
		
		// This jumps straight to the hidden spot with no tween. With specialMovement set, it
		// leaves the position unchanged.
		if(!specialMovement)
			transform.localPosition = oPos+dest;
	}
}
