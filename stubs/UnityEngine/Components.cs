// Stand-in for the Unity engine, not the engine itself: the engine's components that the game's
// scripts call, written from those calls. Nothing is drawn, animated or heard; what they are told
// is kept, for the host and the tests to read.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A named placeholder for a sound.</summary>
	public class AudioClip : Object { }

	/// <summary>A named placeholder for a picture.</summary>
	public class Sprite : Object { }

	/// <summary>A named placeholder for a texture.</summary>
	public class Texture2D : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public float pitch = 1;
		internal readonly List<AudioClip> played = new List<AudioClip>();

		/// <summary>Keeps the clip in the list of those played; nothing is heard.</summary>
		public void PlayOneShot(AudioClip clip)
		{
			if (clip)
				played.Add(clip);
		}

		/// <summary>Nothing plays on, so there is nothing to stop.</summary>
		public void Stop() { }
	}

	public struct AnimatorStateInfo
	{
		internal string state;

		public bool IsName(string name) => name == state;
	}

	/// <summary>
	/// Keeps its parameters. Its current state is the first state that the host bound to a bool
	/// parameter that was true in the last step, else none.
	/// </summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		internal readonly List<(string state, string parameter)> states = new List<(string, string)>();
		string current = "";

		public void SetBool(string name, bool value) => bools[name] = value;
		public void SetFloat(string name, float value) => floats[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = current };

		internal void Advance() => current = states.Find(s => GetBool(s.parameter)).state ?? "";
	}

	/// <summary>An orthographic camera.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The enabled camera on the first active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject o in World.live)
				{
					Camera camera = o.tag == "MainCamera" && o.activeInHierarchy ? o.GetComponent<Camera>() : null;
					if (camera && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		/// <summary>Screen pixels, from the lower left corner, to the world point under them.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
				centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, centre.z + position.z);
		}
	}

	public class Rigidbody2D : Component
	{
		/// <summary>Moves the object each step; nothing pushes back.</summary>
		public Vector2 velocity;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body)
						return body;
				}
				return null;
			}
		}

		internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
	}

	/// <summary>An axis-aligned box in the world, its centre and size following its object's transform.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = new Vector2(1, 1);

		internal void Bounds(out Vector2 min, out Vector2 max)
		{
			Vector2 centre = transform.TransformPoint(offset);
			Vector3 scale = transform.lossyScale;
			Vector2 half = new Vector2(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y)) / 2;
			min = centre - half;
			max = centre + half;
		}
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public Collider2D collider;

		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public static class Physics2D
	{
		/// <summary>The nearest enabled collider on the layers in layerMask that the ray meets within distance.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			direction = direction.normalized;
			RaycastHit2D nearest = new RaycastHit2D();
			float nearestAt = float.MaxValue;
			foreach (BoxCollider2D box in World.Colliders())
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0)
					continue;
				box.Bounds(out Vector2 min, out Vector2 max);
				float enter = 0, leave = distance;
				if (!Slab(origin.x, direction.x, min.x, max.x, ref enter, ref leave) || !Slab(origin.y, direction.y, min.y, max.y, ref enter, ref leave))
					continue;
				if (enter < nearestAt)
				{
					nearestAt = enter;
					nearest = new RaycastHit2D { point = origin + direction * enter, collider = box };
				}
			}
			return nearest;
		}

		static bool Slab(float from, float along, float min, float max, ref float enter, ref float leave)
		{
			if (System.Math.Abs(along) < 1e-9f)
				return from > min && from < max;
			float a = (min - from) / along, b = (max - from) / along;
			enter = System.Math.Max(enter, System.Math.Min(a, b));
			leave = System.Math.Min(leave, System.Math.Max(a, b));
			return enter <= leave;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
		float fill = 1;

		/// <summary>Kept within 0..1.</summary>
		public float fillAmount
		{
			get => fill;
			set => fill = Mathf.Clamp(value, 0, 1);
		}
	}
}
