// Stand-in for the Unity engine, not the engine itself: objects, components, behaviours and the
// transform hierarchy that the game's scripts call, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int made;
		internal readonly int id = ++made;
		internal bool destroyed;

		public string name;

		/// <summary>Only a live object tests true; a destroyed one also equals null.</summary>
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => id;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => World.Instantiate(original, position, rotation);

		/// <summary>The object goes at the end of the step.</summary>
		public static void Destroy(Object obj) => World.doomed.Add(((obj as Component)?.gameObject) ?? (GameObject)obj);

		public static void DontDestroyOnLoad(Object target) => (((target as Component)?.gameObject) ?? (GameObject)target).kept = true;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal bool asset;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf { get; internal set; } = true;
		internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			World.live.Add(this);
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		/// <summary>Outside a scene's building, the new component of an active object is awoken at once.</summary>
		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T));
			Attach(component);
			if (!World.building && !asset && activeInHierarchy && component is MonoBehaviour script)
				World.Enable(script);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T found)
					return found;
			return default;
		}

		/// <summary>An object that becomes active is awoken then, if it never was.</summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy && !World.building && !asset)
				World.Enable(this);
		}

		/// <summary>The first active object with that name, oldest first; null when none.</summary>
		public static GameObject Find(string name) => World.live.Find(o => o.name == name && o.activeInHierarchy);

		/// <summary>The first active object with that tag, oldest first; null when none.</summary>
		public static GameObject FindGameObjectWithTag(string tag) => World.live.Find(o => o.tag == tag && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Calls the method of that name, private ones too, after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) => World.invokes.Add(new World.Call(this, methodName, World.time + time));

		/// <summary>Runs the routine to its first yield now; each yield waits a step.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				World.routines.Add(new World.Routine(this, routine, World.steps));
		}
	}

	/// <summary>
	/// Local position, rotation about z and scale under a parent; the world position and rotation
	/// follow the parents' position, rotation and scale.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		internal float angle;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get => up;
			set
			{
				Vector3 keep = position;
				float keepAngle = Angle;
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
				position = keep;
				Angle = keepAngle;
			}
		}

		public Vector3 position
		{
			get => up is null ? localPosition : up.TransformPoint(localPosition);
			set => localPosition = up is null ? value : up.InverseTransformPoint(value);
		}

		internal float Angle
		{
			get => angle + (up is null ? 0 : up.Angle);
			set => angle = value - (up is null ? 0 : up.Angle);
		}

		public Quaternion rotation
		{
			get => Quaternion.Euler(new Vector3(0, 0, Angle));
			set => Angle = value.angle;
		}

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = up is null ? new Vector3(1, 1, 1) : up.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			p = new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z).Turned(angle) + localPosition;
			return up is null ? p : up.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (!(up is null))
				p = up.InverseTransformPoint(p);
			p = (p - localPosition).Turned(-angle);
			return new Vector3(Over(p.x, localScale.x), Over(p.y, localScale.y), Over(p.z, localScale.z));
		}

		static float Over(float a, float b) => b == 0 ? 0 : a / b;

		/// <summary>The direct child of that name, inactive ones too; null when none.</summary>
		public Transform Find(string name) => children.Find(c => c.gameObject.name == name);
		public Transform FindChild(string name) => Find(name);

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
