// Stand-in of the Unity engine (UnityEngine): physics, plainly (rigid bodies, box/sphere colliders, raycast wheels, contacts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		internal Collider m_Collider;
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Transform transform
		{
			get
			{
				if (m_Collider == null) return null;
				Rigidbody r = m_Collider.attachedRigidbody;
				return r != null ? r.transform : m_Collider.transform;
			}
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal Vector3 m_RelativeVelocity;
		internal ContactPoint[] m_Contacts;
		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
		public Bounds bounds { get { Physics.Shape s = Physics.ShapeOf(this); return new Bounds(s.c, s.max - s.min); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!m_Enabled || !gameObject.activeInHierarchy || this is WheelCollider) return false;
			float t; Vector3 n;
			Vector3 d = ray.direction.normalized;
			if (!Physics.RayShape(Physics.ShapeOf(this), ray.origin, d, distance, out t, out n)) return false;
			hitInfo = new RaycastHit { point = ray.origin + d * t, normal = n, distance = t, m_Collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float force, forwardSlip, sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public float brakeTorque;
		WheelFrictionCurve m_Forward = new WheelFrictionCurve { stiffness = 1f };
		WheelFrictionCurve m_Sideways = new WheelFrictionCurve { stiffness = 1f };
		public WheelFrictionCurve forwardFriction { get { return m_Forward; } set { m_Forward = value; } }
		public WheelFrictionCurve sidewaysFriction { get { return m_Sideways; } set { m_Sideways = value; } }
		internal bool m_Grounded;
		internal WheelHit m_Hit;
		internal float m_Rpm, m_Dist, m_Lambda;
		public bool isGrounded { get { return m_Grounded; } }
		public float rpm { get { return m_Rpm; } }
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = m_Grounded ? m_Hit : new WheelHit();
			return m_Grounded;
		}
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// This is a fixed cap with no maxAngularVelocity property, unlike Unity, where a script
		/// can change the limit on each body.
		/// </summary>
		const float MaxAngularVelocity = 7f;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 centerOfMass { get; set; }
		Vector3 m_Acc, m_Dv, m_AngAcc, m_Dw;

		internal float InvMass { get { return 1f / Mathf.Max(mass, 1e-6f); } }
		/// <summary>
		/// Inertia is taken as the mass, the same about every axis, unlike Unity, which derives an
		/// inertia tensor from the collider shapes. So in this stub, torque and off-centre impulses
		/// turn a body according to its mass alone.
		/// </summary>
		internal float InvInertia { get { return freezeRotation ? 0f : InvMass; } }
		internal Vector3 WorldCenter { get { return transform.TransformPoint(centerOfMass); } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: m_Acc += force * InvMass; break;
				case ForceMode.Acceleration: m_Acc += force; break;
				case ForceMode.Impulse: m_Dv += force * InvMass; break;
				default: m_Dv += force; break;
			}
		}
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				// Torque in Force and Impulse mode is divided by mass rather than by an inertia
				// tensor, consistent with InvInertia.
				case ForceMode.Force: m_AngAcc += torque * InvMass; break;
				case ForceMode.Acceleration: m_AngAcc += torque; break;
				case ForceMode.Impulse: m_Dw += torque * InvMass; break;
				default: m_Dw += torque; break;
			}
		}
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - WorldCenter, force), mode);
		}
		/// <summary>
		/// The push acts only at the centre of mass, so an explosion never adds spin, unlike Unity,
		/// which applies the force at a point on the body and can set it turning. There is also no
		/// upwards modifier argument.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = WorldCenter - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 1e-5f ? d / dist : Vector3.up) * explosionForce * k, ForceMode.Force);
		}

		internal void IntegrateVelocity(float dt)
		{
			if (!isKinematic)
			{
				velocity = (velocity + (m_Acc + (useGravity ? Physics.gravity : Vector3.zero)) * dt + m_Dv) * (1f / (1f + drag * dt));
				if (freezeRotation) angularVelocity = Vector3.zero;
				else angularVelocity = (angularVelocity + m_AngAcc * dt + m_Dw) * (1f / (1f + angularDrag * dt));
				ClampSpin();
			}
			m_Acc = m_Dv = m_AngAcc = m_Dw = Vector3.zero;
		}

		internal void ClampSpin()
		{
			if (angularVelocity.magnitude > MaxAngularVelocity) angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
		}

		internal void ApplyImpulse(Vector3 p, Vector3 r)
		{
			velocity += p * InvMass;
			angularVelocity += Vector3.Cross(r, p) * InvInertia;
		}

		internal Vector3 PointVelocity(Vector3 r) { return velocity + Vector3.Cross(angularVelocity, r); }

		internal void IntegratePosition(float dt)
		{
			if (isKinematic) return;
			Transform t = transform;
			Vector3 com = WorldCenter, ncom = com + velocity * dt;
			float w = angularVelocity.magnitude;
			if (w < 1e-7f) { t.position = ncom + (t.position - com); return; }
			Quaternion dq = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w);
			Quaternion q = dq * t.rotation;
			float l = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			t.rotation = new Quaternion(q.x / l, q.y / l, q.z / l, q.w / l);
			t.position = ncom + dq * (t.position - com);
		}
	}

	public class HingeJoint : Component
	{
		Rigidbody m_Connected;
		Vector3 m_LocalPos;
		Quaternion m_LocalRot = Quaternion.identity;
		public Rigidbody connectedBody
		{
			get { return m_Connected; }
			set
			{
				m_Connected = value;
				if (value == null) return;
				m_LocalPos = value.transform.InverseTransformPoint(transform.position);
				m_LocalRot = Quaternion.Inverse(value.transform.rotation) * transform.rotation;
			}
		}
		/// <summary>
		/// Rigidly glues this object to the connected body's pose and velocities, with no swing
		/// about a hinge axis, limits, motor or spring, unlike Unity's HingeJoint.
		/// </summary>
		internal void Follow()
		{
			if (m_Connected == null) return;
			transform.position = m_Connected.transform.TransformPoint(m_LocalPos);
			transform.rotation = m_Connected.transform.rotation * m_LocalRot;
			Rigidbody own = GetComponent<Rigidbody>();
			if (own != null) { own.velocity = m_Connected.velocity; own.angularVelocity = m_Connected.angularVelocity; }
		}
	}

	public class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		const float SideRate = 250f, Bias = 0.3f;
		static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(Live(), null, null, origin, direction, distance, layerMask, null, false, out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(Live(), null, null, ray.origin, ray.direction, distance, layerMask, null, false, out hitInfo);
		}

		internal struct Shape
		{
			public bool sphere;
			public Vector3 c, min, max;
			public Vector3[] ax;
			public float[] h;
			public float r;
		}

		internal static Shape ShapeOf(Collider col)
		{
			Transform t = col.transform;
			Vector3 ls = t.lossyScale;
			Shape s = new Shape();
			if (col is SphereCollider || col is WheelCollider)
			{
				SphereCollider sc = col as SphereCollider;
				WheelCollider wc = col as WheelCollider;
				s.sphere = true;
				s.c = t.TransformPoint(sc != null ? sc.center : wc.center);
				s.r = Mathf.Abs(sc != null ? sc.radius : wc.radius) * Mathf.Max(Mathf.Abs(ls.x), Mathf.Max(Mathf.Abs(ls.y), Mathf.Abs(ls.z)));
				Vector3 e = new Vector3(s.r, s.r, s.r);
				s.min = s.c - e; s.max = s.c + e;
				return s;
			}
			BoxCollider bc = col as BoxCollider;
			Vector3 size = bc != null ? bc.size : Vector3.zero;
			s.c = t.TransformPoint(bc != null ? bc.center : Vector3.zero);
			Quaternion q = t.rotation;
			s.ax = new Vector3[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
			s.h = new float[] { Mathf.Abs(size.x * ls.x) * 0.5f, Mathf.Abs(size.y * ls.y) * 0.5f, Mathf.Abs(size.z * ls.z) * 0.5f };
			Vector3 ext = Vector3.zero;
			for (int i = 0; i < 3; i++)
				ext += new Vector3(Mathf.Abs(s.ax[i].x), Mathf.Abs(s.ax[i].y), Mathf.Abs(s.ax[i].z)) * s.h[i];
			s.min = s.c - ext; s.max = s.c + ext;
			return s;
		}

		internal static bool RayShape(Shape s, Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
		{
			t = 0f; n = Vector3.zero;
			if (s.sphere)
			{
				Vector3 m = o - s.c;
				float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - s.r * s.r;
				if (c <= 0f || b > 0f || b * b - c < 0f) return false;
				t = -b - Mathf.Sqrt(b * b - c);
				if (t > maxDist) return false;
				n = (o + d * t - s.c).normalized;
				return true;
			}
			float tmin = 0f, tmax = maxDist, sign = 0f;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(o - s.c, s.ax[i]), f = Vector3.Dot(d, s.ax[i]);
				if (Mathf.Abs(f) < 1e-8f)
				{
					if (Mathf.Abs(e) > s.h[i]) return false;
					continue;
				}
				float t1 = (-s.h[i] - e) / f, t2 = (s.h[i] - e) / f, sg = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; sg = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false;
			t = tmin; n = s.ax[axis] * sign;
			return true;
		}

		static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
				if (((Collider)o).enabled) list.Add((Collider)o);
			return list;
		}

		static bool Cast(List<Collider> cols, Shape[] shapes, Rigidbody[] rbs, Vector3 o, Vector3 d, float maxDist, int mask, Rigidbody skip, bool solidOnly, out RaycastHit hit)
		{
			hit = new RaycastHit();
			d = d.normalized;
			bool found = false;
			for (int i = 0; i < cols.Count; i++)
			{
				Collider c = cols[i];
				if (c == null || !c.enabled || c is WheelCollider || ((1 << c.gameObject.layer) & mask) == 0) continue;
				if (solidOnly && c.isTrigger) continue;
				float t; Vector3 n;
				if (!RayShape(shapes != null ? shapes[i] : ShapeOf(c), o, d, maxDist, out t, out n)) continue;
				if (skip != null && (rbs != null ? rbs[i] : c.attachedRigidbody) == skip) continue;
				found = true; maxDist = t;
				hit = new RaycastHit { point = o + d * t, normal = n, distance = t, m_Collider = c };
			}
			return found;
		}

		static Vector3 ClosestOnBox(Shape b, Vector3 p)
		{
			Vector3 q = b.c, l = p - b.c;
			for (int i = 0; i < 3; i++) q += b.ax[i] * Mathf.Clamp(Vector3.Dot(l, b.ax[i]), -b.h[i], b.h[i]);
			return q;
		}

		static float Proj(Shape s, Vector3 l)
		{
			return s.h[0] * Mathf.Abs(Vector3.Dot(s.ax[0], l)) + s.h[1] * Mathf.Abs(Vector3.Dot(s.ax[1], l)) + s.h[2] * Mathf.Abs(Vector3.Dot(s.ax[2], l));
		}

		static bool SphereBox(Shape s, Shape b, out Vector3 n, out float depth, out Vector3 point)
		{
			point = ClosestOnBox(b, s.c);
			Vector3 diff = s.c - point;
			float dist = diff.magnitude;
			n = Vector3.up; depth = 0f;
			if (dist > s.r) return false;
			if (dist > 1e-5f) { n = diff / dist; depth = s.r - dist; return true; }
			Vector3 l = s.c - b.c;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(l, b.ax[i]), o = b.h[i] - Mathf.Abs(e);
				if (o < best) { best = o; n = b.ax[i] * (e >= 0f ? 1f : -1f); depth = s.r + o; }
			}
			return true;
		}

		// n points from b towards a; depth is the penetration along n.
		static bool Overlap(Shape a, Shape b, out Vector3 n, out float depth, out Vector3 point)
		{
			n = Vector3.up; depth = 0f; point = a.c;
			if (a.sphere && b.sphere)
			{
				Vector3 d = a.c - b.c;
				float m = d.magnitude;
				if (m > a.r + b.r) return false;
				n = m > 1e-5f ? d / m : Vector3.up; depth = a.r + b.r - m; point = b.c + n * b.r;
				return true;
			}
			if (a.sphere) return SphereBox(a, b, out n, out depth, out point);
			if (b.sphere)
			{
				if (!SphereBox(b, a, out n, out depth, out point)) return false;
				n = -n;
				return true;
			}
			Vector3 tv = b.c - a.c;
			depth = float.MaxValue;
			for (int k = 0; k < 15; k++)
			{
				Vector3 l = k < 3 ? a.ax[k] : k < 6 ? b.ax[k - 3] : Vector3.Cross(a.ax[(k - 6) / 3], b.ax[(k - 6) % 3]);
				float len = l.magnitude;
				if (len < 1e-4f) continue;
				l /= len;
				float dist = Vector3.Dot(tv, l), o = Proj(a, l) + Proj(b, l) - Mathf.Abs(dist);
				if (o < 0f) return false;
				if (o < depth * (k < 6 ? 1f : 0.95f)) { depth = o; n = dist > 0f ? -l : l; }
			}
			point = (ClosestOnBox(b, a.c) + ClosestOnBox(a, b.c)) * 0.5f;
			return true;
		}

		class Pair
		{
			public Collider a, b;
			public bool trigger;
			public Vector3 point, normal, relVel;
		}

		static Dictionary<long, Pair> s_Touching = new Dictionary<long, Pair>();

		internal static void Simulate(float dt)
		{
			if (dt <= 0f) return;
			List<Collider> cols = Live();
			int count = cols.Count;
			Rigidbody[] rbs = new Rigidbody[count];
			Shape[] sh = new Shape[count];
			for (int i = 0; i < count; i++) { rbs[i] = cols[i].attachedRigidbody; if (!(cols[i] is WheelCollider)) sh[i] = ShapeOf(cols[i]); }
			Object[] bodies = Object.FindObjectsOfType(typeof(Rigidbody));

			foreach (Object o in bodies) ((Rigidbody)o).IntegrateVelocity(dt);
			for (int i = 0; i < count; i++)
			{
				WheelCollider w = cols[i] as WheelCollider;
				if (w != null && rbs[i] == null) w.m_Grounded = false;
			}
			foreach (Object o in bodies)
			{
				Rigidbody b = (Rigidbody)o;
				List<WheelCollider> ws = null;
				for (int i = 0; i < count; i++)
					if (cols[i] is WheelCollider && rbs[i] == b) (ws ?? (ws = new List<WheelCollider>())).Add((WheelCollider)cols[i]);
				if (ws != null) Wheels(b, ws, cols, sh, rbs, dt);
			}
			foreach (Object o in bodies) ((Rigidbody)o).IntegratePosition(dt);
			foreach (Object o in Object.FindObjectsOfType(typeof(HingeJoint))) ((HingeJoint)o).Follow();
			Contacts(cols, rbs);
		}

		static void Wheels(Rigidbody b, List<WheelCollider> ws, List<Collider> cols, Shape[] sh, Rigidbody[] rbs, float dt)
		{
			int grounded = 0;
			foreach (WheelCollider w in ws)
			{
				Transform t = w.transform;
				RaycastHit h;
				w.m_Grounded = Cast(cols, sh, rbs, t.TransformPoint(w.center), -t.up, w.radius + w.suspensionDistance, ~0, b, true, out h);
				w.m_Lambda = 0f;
				if (!w.m_Grounded) continue;
				grounded++;
				w.m_Dist = h.distance;
				w.m_Hit = new WheelHit { collider = h.collider, point = h.point, normal = h.normal };
			}
			if (b.isKinematic || grounded == 0) return;
			float invM = b.InvMass, g = Physics.gravity.magnitude;
			Vector3 com = b.WorldCenter;
			for (int it = 0; it < 6; it++)
				foreach (WheelCollider w in ws)
					if (w.m_Grounded) Support(b, w, com, dt);
			foreach (WheelCollider w in ws)
			{
				if (!w.m_Grounded) continue;
				Vector3 r = w.m_Hit.point - com, n = w.m_Hit.normal;
				Vector3 fw = w.transform.forward;
				fw = (fw - n * Vector3.Dot(fw, n)).normalized;
				Vector3 sd = Vector3.Cross(n, fw);
				r -= n * Vector3.Dot(r, n);
				float vs = Vector3.Dot(b.PointVelocity(r), sd);
				// Only stiffness is read from the friction curve. Sideways slip velocity is
				// removed at an exponential rate, for example about 99% per 0.02 s step at
				// stiffness 1, unlike Unity's extremum and asymptote slip curve.
				float frac = 1f - Mathf.Exp(-Mathf.Max(0f, w.sidewaysFriction.stiffness) * SideRate * dt);
				b.ApplyImpulse(sd * (-vs * frac / (invM + Vector3.Cross(r, sd).sqrMagnitude * b.InvInertia)), r);
				float radius = Mathf.Max(w.radius, 1e-3f);
				float vf = Vector3.Dot(b.velocity, fw);
				bool locked = false;
				if (w.brakeTorque > 0f)
				{
					// There is no motor torque. A wheel only brakes, and a brake stronger than the
					// grip share locks the wheel.
					float brake = w.brakeTorque / radius * invM, grip = g * Mathf.Max(0f, w.forwardFriction.stiffness) / grounded;
					locked = brake >= grip;
					float dv = Mathf.Min(brake, grip) * dt;
					b.velocity += fw * Mathf.Clamp(-vf, -dv, dv);
				}
				float after = Vector3.Dot(b.velocity, fw);
				// In this stub, rpm is derived from the body's forward speed over the wheel's
				// circumference, not from a simulated wheel spin as in Unity. For example, 10 m/s
				// with radius 0.5 gives about 191 rpm.
				w.m_Rpm = locked ? 0f : after / (2f * Mathf.PI * radius) * 60f;
				w.m_Hit.forwardDir = fw; w.m_Hit.sidewaysDir = sd;
				w.m_Hit.sidewaysSlip = vs;
				w.m_Hit.forwardSlip = locked ? -vf : 0f;
			}
			foreach (WheelCollider w in ws)
				if (w.m_Grounded) { Support(b, w, com, dt); w.m_Hit.force = w.m_Lambda / dt; }
			b.ClampSpin();
		}

		static void Support(Rigidbody b, WheelCollider w, Vector3 com, float dt)
		{
			Vector3 r = w.m_Hit.point - com, n = w.m_Hit.normal;
			float vn = Vector3.Dot(b.PointVelocity(r), n);
			// The suspension pushes the contact toward mid-travel through a bias term, unlike
			// Unity's suspensionSpring spring and damper settings.
			float target = (w.radius + w.suspensionDistance * 0.5f - w.m_Dist) * Bias / dt;
			float k = b.InvMass + Vector3.Cross(r, n).sqrMagnitude * b.InvInertia;
			float old = w.m_Lambda;
			w.m_Lambda = Mathf.Max(0f, old + (target - vn) / k);
			b.ApplyImpulse(n * (w.m_Lambda - old), r);
		}

		static void Contacts(List<Collider> cols, Rigidbody[] rbs)
		{
			int count = cols.Count;
			Shape[] sh = new Shape[count];
			for (int i = 0; i < count; i++) if (!(cols[i] is WheelCollider)) sh[i] = ShapeOf(cols[i]);
			Dictionary<long, Pair> now = new Dictionary<long, Pair>();
			for (int i = 0; i < count; i++)
			{
				Rigidbody ri = rbs[i];
				if (ri == null || cols[i] is WheelCollider) continue;
				for (int j = 0; j < count; j++)
				{
					Rigidbody rj = rbs[j];
					if (j == i || cols[j] is WheelCollider || rj == ri || (rj != null && j < i)) continue;
					bool trig = cols[i].isTrigger || cols[j].isTrigger;
					bool di = !ri.isKinematic, dj = rj != null && !rj.isKinematic;
					if (!trig && !di && !dj) continue;
					Shape a = sh[i], c = sh[j];
					if (a.max.x < c.min.x || a.min.x > c.max.x || a.max.y < c.min.y || a.min.y > c.max.y || a.max.z < c.min.z || a.min.z > c.max.z) continue;
					Vector3 n, pt; float depth;
					if (!Overlap(a, c, out n, out depth, out pt)) continue;
					Pair p = new Pair { a = cols[i], b = cols[j], trigger = trig, point = pt, normal = n };
					int ia = cols[i].GetInstanceID(), ib = cols[j].GetInstanceID();
					now[ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia] = p;
					if (trig) continue;
					Vector3 r = pt - ri.WorldCenter;
					Vector3 va = ri.PointVelocity(r), vb = rj != null ? rj.PointVelocity(pt - rj.WorldCenter) : Vector3.zero;
					p.relVel = vb - va;
					float wa = di ? ri.InvMass : 0f, wb = dj ? rj.InvMass : 0f;
					Vector3 corr = n * (depth / (wa + wb));
					if (di) { ri.transform.position += corr * wa; sh[i] = ShapeOf(cols[i]); }
					if (dj) { rj.transform.position -= corr * wb; sh[j] = ShapeOf(cols[j]); }
					float vrel = Vector3.Dot(ri.velocity - (rj != null ? rj.velocity : Vector3.zero), n);
					if (vrel < 0f)
					{
						// The response only cancels the approach speed along the normal. There is
						// no bounciness or surface friction, unlike Unity, which applies physic
						// material restitution and friction.
						float imp = -vrel / (wa + wb);
						if (di) ri.velocity += n * (imp * wa);
						if (dj) rj.velocity -= n * (imp * wb);
					}
				}
			}
			Dictionary<long, Pair> before = s_Touching;
			s_Touching = now;
			foreach (KeyValuePair<long, Pair> kv in now) Send(kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter");
			foreach (KeyValuePair<long, Pair> kv in before)
			{
				Pair p = kv.Value;
				if (now.ContainsKey(kv.Key) || p.a == null || p.b == null || !p.a.enabled || !p.b.enabled) continue;
				if (!p.a.gameObject.activeInHierarchy || !p.b.gameObject.activeInHierarchy) continue;
				Send(p, "Exit");
			}
		}

		static void Send(Pair p, string phase)
		{
			if (p.trigger)
			{
				Message(p.a, "OnTrigger" + phase, p.b);
				Message(p.b, "OnTrigger" + phase, p.a);
				return;
			}
			Message(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b, p.relVel, p.normal, p.point));
			Message(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a, -p.relVel, -p.normal, p.point));
		}

		static Collision MakeCollision(Collider self, Collider other, Vector3 relVel, Vector3 normal, Vector3 point)
		{
			ContactPoint cp = new ContactPoint { m_Point = point, m_Normal = normal, m_This = self, m_Other = other };
			// Each collision reports exactly one contact point, while Unity can report several
			// contacts for one touching pair.
			return new Collision { m_Collider = other, m_RelativeVelocity = relVel, m_Contacts = new ContactPoint[] { cp } };
		}

		static void Message(Collider c, string name, object arg)
		{
			if (c == null) return;
			GameObject go = c.gameObject;
			go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != go) r.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
