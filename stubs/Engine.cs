// Stand-in for the Unity player's loop, the host's side of the engine: it registers and loads scenes,
// keeps prefabs out of them, runs frames at 60 a second with Unity's messages, coroutines, plain 2D
// physics and deferred destroys, and feeds touches and focus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameSeconds = 1f / 60f;

		internal static readonly List<GameObject> live = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float wait)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Touch? nextTouch;

		public static string scene { get; private set; }
		public static bool quit => Application.quitting;
		public static IReadOnlyList<GameObject> objects => live;

		public static void Scene(string name, Action build) => scenes[name] = build;

		/// <summary>
		/// Takes the object and all below it out of the scene: it is never updated, only copied.
		/// </summary>
		public static GameObject Prefab(GameObject go)
		{
			live.RemoveAll(g => go.hierarchy.Contains(g));
			return go;
		}

		public static void Load(string name)
		{
			Application.LoadLevel(name);
			EndFrame();
		}

		/// <summary>
		/// One touch for the next frame, in screen pixels from the lower left.
		/// </summary>
		public static void Touch(TouchPhase phase, float x, float y)
		{
			nextTouch = new Touch { phase = phase, position = new Vector2(x, y) };
		}

		public static void Focus(bool focus)
		{
			foreach (MonoBehaviour b in Behaviours(live))
				Send(b, "OnApplicationFocus", focus);
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / frameSeconds); i > 0 && !quit; i--)
				Frame();
		}

		public static void Frame()
		{
			Input.touches = nextTouch == null ? new Touch[0] : new[] { nextTouch.Value };
			nextTouch = null;
			foreach (MonoBehaviour b in Behaviours(live).Where(b => !b.awoken))
				Awake(b);
			foreach (MonoBehaviour b in Behaviours(live).Where(b => b.enabled && !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			Step();
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
				Click(Input.GetTouch(0).position);
			foreach (MonoBehaviour b in Behaviours(live))
				if (b && b.enabled && b.started)
					Send(b, "Update");
			var running = routines.ToList();
			routines.Clear();
			foreach (var r in running.Where(r => r.owner))
			{
				if (r.wait - Time.deltaTime > 0)
					routines.Add((r.owner, r.routine, r.wait - Time.deltaTime));
				else
					Resume(r.owner, r.routine);
			}
			EndFrame();
		}

		public static void Reset()
		{
			foreach (GameObject g in live)
				g.destroyed = true;
			live.Clear();
			scenes.Clear();
			doomed.Clear();
			routines.Clear();
			touching.Clear();
			nextTouch = null;
			scene = null;
			Application.levelToLoad = null;
			Application.quitting = false;
			Time.timeScale = 1;
			Random.source = new System.Random(1);
		}

		internal static GameObject Instantiate(GameObject original, Action<GameObject> place)
		{
			GameObject copy = Copy(original, null);
			place?.Invoke(copy);
			foreach (MonoBehaviour b in Behaviours(copy.hierarchy))
				Awake(b);
			return copy;
		}

		internal static void Destroy(Object obj)
		{
			if (obj)
				doomed.Add(obj);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) => Resume(owner, routine);

		// Runs the routine to its next yield; a WaitForSeconds holds it for that much scaled time.
		static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((owner, routine, routine.Current is WaitForSeconds w ? w.seconds : 0));
		}

		static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject go = new GameObject(original.name) { layer = original.layer };
			Transform t = go.transform, from = original.transform;
			t.parent = parent;
			t.localPosition = from.localPosition;
			t.localScale = from.localScale;
			t.localAngle = from.localAngle;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				Component n = c.Copy();
				n.gameObject = go;
				if (n is MonoBehaviour b)
					b.awoken = b.started = false;
				go.components.Add(n);
			}
			foreach (Transform child in from.children)
				Copy(child.gameObject, t);
			return go;
		}

		static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects)
		{
			return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
		}

		// Unity's messages: a method of that name, private or public; an exception is logged and the
		// frame goes on.
		static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(b, args.Take(m.GetParameters().Length).ToArray());
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}

		static void Message(GameObject go, string message, object arg)
		{
			foreach (MonoBehaviour b in Behaviours(new[] { go }))
				Send(b, message, arg);
		}

		static void Click(Vector2 screen)
		{
			Camera cam = live.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
			Vector3 p = cam.ScreenToWorldPoint(screen);
			GameObject hit = live.FirstOrDefault(g => g.GetComponent<Collider>() is Collider c && c && c.enabled && c.Holds(p));
			if (hit)
				Message(hit, "OnMouseDown", null);
		}

		/// <summary>
		/// Bodies move by their velocity on the axes left free, with gravity while they touch no solid
		/// collider and at rest while they do; boxes that start to overlap, one with a body, get their
		/// trigger or collision messages on both sides.
		/// </summary>
		static void Step()
		{
			List<Collider> colliders = live.Select(g => g.GetComponent<Collider>()).Where(c => c && c.enabled).ToList();
			foreach (Rigidbody rb in live.Select(g => g.GetComponent<Rigidbody>()).Where(r => r).ToList())
			{
				Collider own = rb.collider;
				if (own && own.enabled && colliders.Any(c => c != own && !c.isTrigger && c.Overlaps(own)))
					rb.velocity = Vector3.zero;
				else if (rb.useGravity)
					rb.velocity += Physics.gravity * Time.deltaTime;
				if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0)
					rb.velocity.x = 0;
				if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0)
					rb.velocity.y = 0;
				rb.velocity.z = 0;
				if (rb.velocity.magnitude > 0)
					rb.transform.position += rb.velocity * Time.deltaTime;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if ((!a.rigidbody && !b.rigidbody) || !a.Overlaps(b) || !now.Add((a, b)) || touching.Contains((a, b)))
						continue;
					if (a.isTrigger || b.isTrigger)
					{
						Message(a.gameObject, "OnTriggerEnter", b);
						Message(b.gameObject, "OnTriggerEnter", a);
					}
					else
					{
						Message(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
						Message(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
					}
				}
			touching = now;
		}

		// Carries out the frame's destroys, then a pending LoadLevel: every object not kept goes and the
		// named scene is built and woken.
		static void EndFrame()
		{
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				if (o is GameObject g)
					Kill(g);
				else if (o is Component c && c)
				{
					Kill(c);
					c.gameObject.components.Remove(c);
				}
			}
			string name = Application.levelToLoad;
			if (name == null)
				return;
			Application.levelToLoad = null;
			foreach (GameObject g in live.Where(g => !g.transform.parent && !g.kept).ToList())
				Kill(g);
			scene = name;
			scenes[name]();
			foreach (MonoBehaviour b in Behaviours(live).Where(b => !b.awoken))
				Awake(b);
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed)
				return;
			foreach (Transform child in go.transform.children.ToList())
				Kill(child.gameObject);
			foreach (Component c in go.components)
				Kill(c);
			go.destroyed = true;
			go.transform.parent?.children.Remove(go.transform);
			live.Remove(go);
		}

		static void Kill(Component c)
		{
			if (c.destroyed)
				return;
			if (c is MonoBehaviour b && b.awoken)
				Send(b, "OnDestroy");
			c.destroyed = true;
		}
	}
}
