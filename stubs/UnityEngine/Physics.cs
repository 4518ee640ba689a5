// Stand-in for Unity's physics: Box and Sphere colliders as world boxes, trigger contacts (OnTriggerEnter /
// OnTriggerExit to both objects when one is a trigger and one has a Rigidbody), Raycast against the same
// boxes with a layer mask and a trigger query, and a plain Rigidbody. No rigid body simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct Bounds
	{
		public Vector3 min, max;
		public Bounds(Vector3 center, Vector3 size) { min = center - size / 2; max = center + size / 2; }
		public Vector3 center => (min + max) / 2;
		public Vector3 size => max - min;
		public bool Intersects(Bounds o) =>
			min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		protected Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				Vector3 p = transform.TransformPoint(center + Vector3.Scale(corner, size));
				lo = Vector3.Min(lo, p);
				hi = Vector3.Max(hi, p);
			}
			return new Bounds { min = lo, max = hi };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds => WorldBox(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// The box is the world-aligned hull of the sphere's bounding cube after rotation and
		/// per-axis scale. It can therefore be larger or flatter than Unity's sphere bounds, which
		/// scale the radius by the largest axis scale.
		/// </summary>
		public override Bounds bounds => WorldBox(center, Vector3.one * radius * 2);
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float angularDrag { get; set; } = 0.05f;
		public Vector3 velocity { get; set; }
		/// <summary>
		/// Mode and mass are ignored, and every call adds force times fixedDeltaTime. This matches
		/// Unity only for Acceleration, or Force with mass 1. Unity's Impulse and VelocityChange
		/// leave out the time step; for example, force (0,10,0) at 0.02 s adds (0,0.2,0) here
		/// whatever the mode.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += force * Time.fixedDeltaTime; }
	}

	public class Collision
	{
		public Collider collider;
		public Transform transform => collider.transform;
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		static Dictionary<(GameObject, GameObject), (Collider, Collider)> contacts = new Dictionary<(GameObject, GameObject), (Collider, Collider)>();

		static Collider[] Live() => Engine.Objects.Where(go => go.activeInHierarchy)
			.SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled && !c.destroyed).ToArray();

		static (GameObject, GameObject) Key(Collider a, Collider b) =>
			a.gameObject.GetInstanceID() < b.gameObject.GetInstanceID() ? (a.gameObject, b.gameObject) : (b.gameObject, a.gameObject);

		/// <summary>One physics step: trigger enter and exit messages for the overlaps that began or ended,
		/// one a pair of objects however many colliders each has.</summary>
		internal static void Simulate()
		{
			Collider[] all = Live();
			var now = new Dictionary<(GameObject, GameObject), (Collider, Collider)>();
			foreach (Collider moving in all.Where(c => c.attachedRigidbody != null))
			{
				Bounds box = moving.bounds;
				foreach (Collider other in all)
				{
					if (other.gameObject == moving.gameObject || (!moving.isTrigger && !other.isTrigger)) continue;
					if (other.attachedRigidbody != null && other.attachedRigidbody == moving.attachedRigidbody) continue;
					if (!now.ContainsKey(Key(moving, other)) && box.Intersects(other.bounds)) now[Key(moving, other)] = (moving, other);
				}
			}
			foreach (var pair in now.Where(p => !contacts.ContainsKey(p.Key)).ToArray()) Contact(pair.Value.Item1, pair.Value.Item2, true);
			foreach (var pair in contacts.Where(p => !now.ContainsKey(p.Key)).ToArray()) Contact(pair.Value.Item1, pair.Value.Item2, false);
		}

		/// <summary>Host API: makes two colliders meet (or part), as an overlap would.</summary>
		public static void Contact(Collider a, Collider b, bool enter)
		{
			var key = Key(a, b);
			if (enter == contacts.ContainsKey(key)) return;
			if (enter) contacts[key] = (a, b);
			else contacts.Remove(key);
			string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
			if (a && a.gameObject) Engine.Send(a.gameObject, message, b);
			if (b && b.gameObject) Engine.Send(b.gameObject, message, a);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && query == QueryTriggerInteraction.Ignore) continue;
				if (Slab(origin, d, c.bounds, out float t) && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = c, distance = t, point = origin + d * t };
				}
			}
			return hitInfo.collider != null;
		}

		static bool Slab(Vector3 o, Vector3 d, Bounds b, out float t)
		{
			float near = 0, far = float.MaxValue;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
					continue;
				}
				float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			t = near;
			return near > 0;
		}

		internal static void Reset() => contacts.Clear();
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly Engine.SceneData data;
		internal Scene(Engine.SceneData data) { this.data = data; }
		public string name => data?.name;
		public int handle => data?.handle ?? 0;
		public GameObject[] GetRootGameObjects()
		{
			Engine.SceneData scene = data;
			return Engine.Objects.Where(go => go.sceneData == scene && go.transform.parent == null).ToArray();
		}
	}

	public static class SceneManager
	{
		public static Action<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, false);
		/// <summary>
		/// The mode argument is dropped, so an Additive request takes the same path as a Single
		/// one, unlike Unity, which keeps the scenes already loaded.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.LoadScene(sceneName, true);
	}
}
