// Stand-in for Unity's objects (UnityEngine): Object with Unity's null rule, GameObject, Component,
// Transform and MonoBehaviour, with only what the game calls. Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool alive => !destroyed;

		// A destroyed object equals null and is false, as in Unity.
		public static implicit operator bool(Object o) => (object)o != null && o.alive;
		public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// A component passed here fails the GameObject cast and throws, unlike Unity, which copies
		/// the component's whole object and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) => Engine.Instantiate((GameObject)original, null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate((GameObject)original, go =>
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			});
		}

		public static void Destroy(Object obj) => Engine.Destroy(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			(target as GameObject ?? ((Component)target).gameObject).kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		public int layer;
		internal bool kept;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			Engine.live.Add(this);
		}

		public Transform transform { get; }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// This object and every one below it.
		internal IEnumerable<GameObject> hierarchy => transform.children.SelectMany(t => t.gameObject.hierarchy).Prepend(this);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();

		internal override bool alive => !destroyed && gameObject;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObject.hierarchy.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c);
		}

		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	/// <summary>
	/// Position, turn about Z and scale, local to the parent.
	/// </summary>
	public sealed class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal float localAngle;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get => parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition;
			set => localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value;
		}

		float angle => localAngle + (parentTransform ? parentTransform.angle : 0);

		public Quaternion rotation
		{
			get => Quaternion.AngleAxis(angle, Vector3.forward);
			// Only the turn about Z is kept; Unity keeps any 3D rotation, so X and Y parts set
			// here are lost.
			set => localAngle += value.angleZ - angle;
		}

		// Keeps the world position and turn, as Unity does.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				float a = angle;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				localAngle += a - angle;
			}
		}

		/// <summary>
		/// The X and Y angles are ignored here, unlike Unity's Rotate, which turns about all three
		/// axes.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localAngle += zAngle;
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			p = new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			p = Turn(p, localAngle) + localPosition;
			return parentTransform ? parentTransform.TransformPoint(p) : p;
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTransform)
				p = parentTransform.InverseTransformPoint(p);
			p = Turn(p - localPosition, -localAngle);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		static Vector3 Turn(Vector3 p, float degrees)
		{
			double r = degrees * Math.PI / 180;
			float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
			return new Vector3(p.x * c - p.y * s, p.x * s + p.y * c, p.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
