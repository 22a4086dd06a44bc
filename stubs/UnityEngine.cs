// Stand-in for the Unity engine, which is not rebuilt: only the members that the game scripts and
// the iTween replacement call, and a plain frame loop (Engine) that the host's part drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The frame loop Unity would run: a fixed time step, Start before the first Update,
	/// coroutines, collisions between boxes, and levels loaded at the end of a frame.</summary>
	public static class Engine
	{
		/// <summary>
		/// Unity frames vary in length, but here each frame adds exactly 0.02 s to Time.time, so
		/// Run(12) is 600 frames.
		/// </summary>
		public const float step = 0.02f;

		/// <summary>The host's part: builds the objects of the level named.</summary>
		public static Action<string> build;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static string pending;
		static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		public static IEnumerable<GameObject> Objects => objects;

		public static void Load(string level)
		{
			objects.Clear();
			routines.Clear();
			touching.Clear();
			pending = null;
			Application.loadedLevelName = level;
			build(level);
		}

		public static void Run(float seconds)
		{
			for (int n = (int) Math.Round(seconds / step); n > 0; n--)
				Frame();
		}

		public static void Frame()
		{
			Time.time += step;
			var all = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (var b in all.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start", null);
			}
			foreach (var b in all)
				Call(b, "Update", null);
			foreach (var r in routines.Where(r => r.due <= Time.time).ToList())
			{
				routines.Remove(r);
				Resume(r.owner, r.routine);
			}
			Touch();
			Input.heldKey = null;
			if (pending != null)
				Load(pending);
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			// Any yield other than WaitForSeconds resumes the routine on the next frame. Unity
			// also honours other yield instructions, such as WaitForEndOfFrame.
			if (routine.MoveNext())
				routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
		}

		internal static void Call(MonoBehaviour b, string methodName, object value)
		{
			var m = b.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			// A behaviour without the method is skipped, and nothing is reported when no behaviour
			// has it. Unity's SendMessage logs an error by default when no receiver is found.
			if (m == null)
				return;
			var args = m.GetParameters().Length == 0 ? null : new[] { value };
			if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
				b.StartCoroutine(routine);
		}

		internal static List<BoxCollider> Colliders() => objects.SelectMany(o => o.components).OfType<BoxCollider>().ToList();

		/// <summary>Sends OnCollisionEnter to both objects when two boxes begin to overlap.</summary>
		static void Touch()
		{
			// Every pair of boxes is tested, and no Rigidbody is needed. Unity sends
			// OnCollisionEnter only when a non-kinematic Rigidbody takes part.
			var boxes = Colliders();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if (!a.Overlaps(b))
						touching.Remove((a, b));
					else if (touching.Add((a, b)))
					{
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
						b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
					}
				}
		}
	}

	public class GameObject
	{
		public string name;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

		/// <summary>
		/// Only a null reference tests false here. Unity's GameObject also tests false once it is
		/// destroyed.
		/// </summary>
		public static implicit operator bool(GameObject o) => (object) o != null;

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T GetComponent<T>() where T : Component => (T) GetComponent(typeof(T));

		/// <summary>Calls the method on every MonoBehaviour of the object; one that returns
		/// IEnumerator runs as a coroutine.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(b, methodName, value);
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>Runs to the first yield at once; the frame loop resumes it.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
	}

	/// <summary>Position and turn, relative to the parent; turns are Euler angles in degrees,
	/// applied z, x, then y, as in Unity.</summary>
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.TransformDirection(localPosition);
			set => localPosition = parent == null ? value : parent.InverseTransformDirection(value - parent.position);
		}

		/// <summary>The turn in the world, each angle in 0..360 (exact for turns about one axis).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				Vector3 e = localEulerAngles + (parent == null ? new Vector3() : parent.eulerAngles);
				return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
			}
		}

		public Vector3 TransformDirection(Vector3 v)
		{
			v = Spin(Spin(Spin(v, 2, localEulerAngles.z), 0, localEulerAngles.x), 1, localEulerAngles.y);
			return parent == null ? v : parent.TransformDirection(v);
		}

		public Vector3 InverseTransformDirection(Vector3 v)
		{
			if (parent != null)
				v = parent.InverseTransformDirection(v);
			return Spin(Spin(Spin(v, 1, -localEulerAngles.y), 0, -localEulerAngles.x), 2, -localEulerAngles.z);
		}

		static float Wrap(float a) => (a % 360 + 360) % 360;

		static Vector3 Spin(Vector3 v, int axis, float degrees)
		{
			double r = degrees * Math.PI / 180;
			float c = (float) Math.Cos(r), s = (float) Math.Sin(r);
			if (axis == 0)
				return new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c);
			if (axis == 1)
				return new Vector3(v.x * c + v.z * s, v.y, v.z * c - v.x * s);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
	}

	/// <summary>An axis-aligned box of the given size at the object's position.</summary>
	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(BoxCollider other)
		{
			// The box keeps its axes whatever the object's turn. In Unity a box collider turns
			// with its transform.
			Vector3 a = transform.position, b = other.transform.position;
			for (int i = 0; i < 3; i++)
				if (Math.Abs(a[i] - b[i]) * 2 >= size[i] + other.size[i])
					return false;
			return true;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 forward => new Vector3(0, 0, 1);
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => this * (1 / magnitude);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
	}

	public static class Physics
	{
		/// <summary>The nearest box the ray enters within maxDistance; boxes holding the origin
		/// are not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit { distance = maxDistance };
			bool found = false;
			foreach (var box in Engine.Colliders())
			{
				Vector3 c = box.transform.position;
				float near = 0, far = float.MaxValue;
				for (int i = 0; i < 3; i++)
				{
					float o = ray.origin[i], d = ray.direction[i], lo = c[i] - box.size[i] / 2, hi = c[i] + box.size[i] / 2;
					if (Math.Abs(d) < 1e-6f)
					{
						if (o < lo || o > hi)
							far = -1;
						continue;
					}
					near = Math.Max(near, Math.Min((lo - o) / d, (hi - o) / d));
					far = Math.Min(far, Math.Max((lo - o) / d, (hi - o) / d));
				}
				if (near > 0 && near <= far && near <= hit.distance)
				{
					found = true;
					hit.distance = near;
					hit.point = ray.origin + ray.direction * near;
				}
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) =>
			Raycast(new Ray(start, end - start), out hit, (end - start).magnitude);
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class Input
	{
		/// <summary>The key the host holds down for one frame.</summary>
		public static string heldKey;

		public static bool GetKey(string name) => name == heldKey;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static bool hasQuit { get; internal set; }
		public static void LoadLevel(string name) => Engine.pending = name;
		/// <summary>
		/// Unity closes the player, but this only sets the flag that the example's loop checks.
		/// </summary>
		public static void Quit() => hasQuit = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Mathf
	{
		public const float PI = (float) Math.PI;
		public static float Sin(float f) => (float) Math.Sin(f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float value => (float) random.NextDouble();

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
					if (v.magnitude <= 1)
						return v;
				}
			}
		}
	}
}
