// Stand-in for Unity's built-in components (UnityEngine), with only what the game calls: nothing is
// drawn or heard, each keeps the state that the game sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Orthographic, looking along +Z.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x * 2 / Screen.width - 1) * w, c.y + (position.y * 2 / Screen.height - 1) * h, c.z + position.z);
		}
	}

	public sealed class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public sealed class Material
	{
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public void SetTextureScale(string propertyName, Vector2 scale) => scales[propertyName] = scale;
		public Vector2 GetTextureScale(string propertyName) => scales.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(1, 1);
		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
		public Vector2 GetTextureOffset(string propertyName) => offsets.GetValueOrDefault(propertyName);
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// Half the box's own size, before its transform.
		internal virtual Vector3 extents => Vector3.zero;

		/// <summary>
		/// The world box: the corners of the turned and scaled box, in the XY plane.
		/// </summary>
		internal Vector2[] Corners()
		{
			Vector3 e = extents;
			return new[] { -1, 1, 1, -1 }.Zip(new[] { -1, -1, 1, 1 }, (i, j) => (Vector2)transform.TransformPoint(new Vector3(e.x * i, e.y * j, 0))).ToArray();
		}

		public Bounds bounds
		{
			get
			{
				Vector2[] c = Corners();
				return new Bounds { size = new Vector3(c.Max(p => p.x) - c.Min(p => p.x), c.Max(p => p.y) - c.Min(p => p.y), 0) };
			}
		}

		internal bool Holds(Vector3 point)
		{
			Vector3 p = transform.InverseTransformPoint(point), e = extents;
			return Math.Abs(p.x) <= e.x && Math.Abs(p.y) <= e.y;
		}

		internal bool Overlaps(Collider other)
		{
			Vector2[] a = Corners(), b = other.Corners();
			return !Apart(a, b) && !Apart(b, a);
		}

		// True when an edge of box a has the two boxes on either side of its normal.
		static bool Apart(Vector2[] a, Vector2[] b)
		{
			for (int i = 0; i < 2; i++)
			{
				Vector2 n = a[i + 1] - a[i];
				float[] pa = a.Select(p => p.x * n.x + p.y * n.y).ToArray(), pb = b.Select(p => p.x * n.x + p.y * n.y).ToArray();
				if (pa.Max() < pb.Min() || pb.Max() < pa.Min())
					return true;
			}
			return false;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 extents => size * 0.5f;
	}

	public sealed class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
		public bool useGravity = true;
		public Vector3 velocity;

		// One frame of the force on a mass of 1.
		public void AddForce(Vector3 force)
		{
			velocity += force * Engine.frameSeconds;
		}

		// The stand-in keeps no spin, so the force only moves the body.
		public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
	}

	public sealed class Collision
	{
		public Collider collider;
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play() => isPlaying = true;
	}

	public sealed class TextMesh : Component
	{
		public string text;
	}

	public sealed class GUIText : Behaviour
	{
		public string text;
	}

	public sealed class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime => Engine.frameSeconds * timeScale;
	}

	public static class Screen
	{
		public static int width => 480;
		public static int height => 800;
	}

	public static class Input
	{
		internal static Touch[] touches = new Touch[0];

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}

	public static class Application
	{
		internal static string levelToLoad;
		internal static bool quitting;

		public static void LoadLevel(string name) => levelToLoad = name;
		public static void Quit() => quitting = true;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>
		/// The nearest enabled box on a layer in the mask; a box that holds the origin is not hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			Vector3 dir = new Vector3(ray.direction.x, ray.direction.y, 0);
			dir.Normalize();
			bool hit = false;
			foreach (GameObject g in Engine.live)
			{
				Collider c = g.GetComponent<Collider>();
				if (!c || !c.enabled || (layerMask & (1 << g.layer)) == 0 || c.Holds(ray.origin))
					continue;
				// In the box's own space the ray keeps its length scale, so t stays a world distance.
				Transform t = g.transform;
				Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + dir) - o, e = c.extents;
				float enter = 0, exit = hitInfo.distance;
				int face = -1;
				for (int i = 0; i < 2; i++)
				{
					if (Math.Abs(d[i]) < 1e-6f)
					{
						if (Math.Abs(o[i]) > e[i])
							exit = -1;
						continue;
					}
					float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
					if (Math.Min(t1, t2) > enter)
					{
						enter = Math.Min(t1, t2);
						face = i;
					}
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (face < 0 || enter > exit)
					continue;
				// The face's normal is square to its edge and faces the ray.
				Vector3 edge = t.TransformPoint(face == 0 ? new Vector3(0, 1, 0) : new Vector3(1, 0, 0)) - t.TransformPoint(Vector3.zero);
				Vector3 n = new Vector3(-edge.y, edge.x, 0);
				n.Normalize();
				hitInfo = new RaycastHit { transform = t, distance = enter, normal = Vector3.Dot(n, dir) > 0 ? n * -1 : n };
				hit = true;
			}
			return hit;
		}
	}
}
