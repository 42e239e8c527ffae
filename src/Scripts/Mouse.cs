/*
 * Turns the first touch, or else the left mouse button, into one press state per frame (None,
 * Down, Holded or Up). A shared TouchInfo holds the start and current positions, the drag
 * distance, and the colliders under the press and the release. Every static accessor calls Update
 * first, and Update does its work only once per Time.frameCount, so all readers in a frame see the
 * same values.
 */
using UnityEngine;

public class Mouse
{
	/// <summary>
	/// DOWN and UP are aliases with the same values as Down and Up.
	/// </summary>
	public enum States { None, Down, Holded, Up, DOWN = Down, UP = Up }

	public class TouchInfo
	{
		public Vector2 currentPos;
		public Vector2 startPos;
		public float distPosMag;
		public Collider currentColl;
		public Collider endColl;
		public TouchPhase state = TouchPhase.Canceled;
	}

	public static readonly Mouse Instance = new Mouse();

	private int frame = -1;
	private bool pressed;
	private States state = States.None;
	private TouchInfo touch = new TouchInfo();

	public static States State
	{
		get { Instance.Update(); return Instance.state; }
	}

	public static TouchInfo GetTouch
	{
		get { Instance.Update(); return Instance.touch; }
	}

	public static bool hasCollided(Collider c)
	{
		Instance.Update();
		if (c == null || Instance.state == States.None)
			return false;
		RaycastHit hit;
		foreach (Camera cam in Camera.allCameras)
		{
			// Collider.Raycast tests only this collider, so others in front of it don't block the
			// hit; only cameras whose culling mask includes its layer are tried.
			if ((cam.cullingMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(cam.ScreenPointToRay(Instance.touch.currentPos), out hit, cam.farClipPlane))
				return true;
		}
		return false;
	}

	public void Update()
	{
		if (frame == Time.frameCount)
			return;
		frame = Time.frameCount;

		Vector2 pos;
		if (Input.touchCount > 0)
		{
			Touch t = Input.GetTouch(0);
			pos = t.position;
			touch.state = t.phase;
			if (t.phase == TouchPhase.Began)
				state = States.Down;
			else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				state = States.Up;
			else
				state = States.Holded;
		}
		else
		{
			pos = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				state = States.Down;
				touch.state = TouchPhase.Began;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				state = States.Up;
				touch.state = TouchPhase.Ended;
			}
			else if (Input.GetMouseButton(0))
			{
				state = States.Holded;
				// Stationary when the pointer has not moved since the last frame.
				touch.state = pos == touch.currentPos ? TouchPhase.Stationary : TouchPhase.Moved;
			}
			else
			{
				state = States.None;
				touch.state = TouchPhase.Canceled;
			}
		}

		if (state == States.None)
		{
			pressed = false;
			return;
		}
		touch.currentPos = pos;
		// A press also starts here when the first state seen is already Holded or Up, so startPos
		// and currentColl never carry over from an older press.
		if (state == States.Down || !pressed)
		{
			pressed = true;
			touch.startPos = pos;
			touch.currentColl = HitCollider(pos);
			touch.endColl = null;
		}
		// Measured from where the press began; BasicButton takes a release under 20 pixels from
		// there as a tap.
		touch.distPosMag = (pos - touch.startPos).magnitude;
		if (state == States.Up)
		{
			pressed = false;
			// endColl is only filled on release and is cleared again when the next press starts.
			touch.endColl = HitCollider(pos);
		}
	}

	// The collider under the screen point, seen by the camera drawn on top first.
	private static Collider HitCollider(Vector2 pos)
	{
		Camera[] cams = Camera.allCameras;
		// Sorted by descending depth, so the camera drawn on top is tried first.
		System.Array.Sort(cams, (a, b) => b.depth.CompareTo(a.depth));
		RaycastHit hit;
		foreach (Camera cam in cams)
		{
			Ray ray = cam.ScreenPointToRay(pos);
			if (Physics.Raycast(ray.origin, ray.direction, out hit, cam.farClipPlane, cam.cullingMask))
				return hit.collider;
		}
		return null;
	}
}
