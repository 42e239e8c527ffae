using UnityEngine;

public class BasicButton : MonoBehaviour
{
	public System.Action onClick;
	public bool block;

	private int clickFrame = -1;
	private bool clicked;

	// True during the frame the button is tapped (pressed and released over its collider, not dragged); worked out once per frame.
	public bool click
	{
		get
		{
			if (clickFrame != Time.frameCount)
			{
				clickFrame = Time.frameCount;
				Collider c = collider;
				clicked = !block && enabled && gameObject.activeInHierarchy && c != null && Mouse.State == Mouse.States.Up
					&& Mouse.GetTouch.currentColl == c && Mouse.GetTouch.endColl == c && Mouse.GetTouch.distPosMag < 20;
			}
			return clicked;
		}
	}

	void Update()
	{
		if (click && onClick != null)
			onClick();
	}
}
