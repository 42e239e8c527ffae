// Stand-in of the Unity engine (UnityEngine): cameras, with plain perspective and orthographic projection over the whole screen.
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private float m_FieldOfView = 60f, m_Near = 0.3f, m_Far = 1000f, m_OrthographicSize = 5f, m_Depth;
		private bool m_Orthographic;
		private int m_CullingMask = -1;
		private float m_Aspect;
		private bool aspectSet;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
		public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public float aspect
		{
			get { return aspectSet ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; aspectSet = true; }
		}
		public void ResetAspect() { aspectSet = false; }

		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}
		public static Camera[] allCameras
		{
			get { return FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); }
		}

		private Vector2 HalfExtents(float z)
		{
			float h = m_Orthographic ? m_OrthographicSize : z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 e = HalfExtents(v.z);
			return new Vector3((v.x / e.x + 1f) * 0.5f * Screen.width, (v.y / e.y + 1f) * 0.5f * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 e = HalfExtents(position.z);
			Vector3 v = new Vector3((position.x * 2f / Screen.width - 1f) * e.x, (position.y * 2f / Screen.height - 1f) * e.y, position.z);
			return transform.position + transform.rotation * v;
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_Near));
			return new Ray(origin, m_Orthographic ? transform.forward : origin - transform.position);
		}
	}
}
