// Stand-in of the Unity engine (UnityEngine): immediate-mode GUI buttons, hit-tested against the mouse.
namespace UnityEngine
{
	public class GUI
	{
		public static bool Button(Rect position, string text)
		{
			if (!Input.GetMouseButtonDown(0)) return false;
			Vector3 m = Input.mousePosition;
			return position.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}
}
