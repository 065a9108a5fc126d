// Stand-in for the Unity engine: game objects, the hierarchy and components, as src/ and the start call
// them. What the engine does with them each frame is in Scene.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int _count;
		internal readonly int _id = ++_count;

		public virtual string name { get; set; }

		/// <summary>
		/// Copies the object with its children and components; fields that point into the copied
		/// tree point at the copy.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<object, object>();
			var copy = Copy(original, null, map);
			foreach (var pair in map.Where(x => x.Key is Component && !(x.Key is Transform)))
			{
				for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
				{
					if (type == typeof(MonoBehaviour))
					{
						continue;
					}

					foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						var value = field.GetValue(pair.Key);
						object mapped;
						field.SetValue(pair.Value, value != null && map.TryGetValue(value, out mapped) ? mapped : value);
					}
				}
			}

			copy._active = original._active;
			Scene.Changed(copy);
			return copy;
		}

		private static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, _active = parent != null && original._active };
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.eulerAngles = original.transform.eulerAngles;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (var component in original._components.Skip(1))
			{
				var clone = (Component)Activator.CreateInstance(component.GetType());
				clone.gameObject = copy;
				copy._components.Add(clone);
				map[component] = clone;
			}

			foreach (var child in original.transform._children)
			{
				Copy(child.gameObject, copy.transform, map);
			}

			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Scene.All(true).SelectMany(x => x._components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true;

		public readonly Transform transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform(this);
			_components.Add(transform);
			Scene.Roots.Add(transform);
			foreach (var type in components)
			{
				AddComponent(type);
			}
		}

		public bool activeSelf
		{
			get { return _active; }
		}

		public bool activeInHierarchy
		{
			get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			_active = value;
			Scene.Changed(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds what the type's RequireComponent attributes ask for first; Awake runs at once on an
		/// active object.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!_components.Any(required.type.IsInstanceOfType))
				{
					AddComponent(required.type);
				}
			}

			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			_components.Add(component);
			if (activeInHierarchy)
			{
				Scene.Awake(component);
			}

			return component;
		}

		public T GetComponent<T>()
		{
			return _components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Scene.Tree(this, false).SelectMany(x => x._components.OfType<T>()).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Scene.All(true).FirstOrDefault(x => x.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void BroadcastMessage(string methodName)
		{
			Scene.Broadcast(gameObject, methodName);
		}
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> _children = new List<Transform>();
		private Transform _parent;

		public Vector3 localPosition;
		public Vector3 eulerAngles;

		internal Transform(GameObject gameObject)
		{
			this.gameObject = gameObject;
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		/// <summary>
		/// Setting the parent keeps the world position; the object becomes the parent's last child.
		/// </summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				var world = position;
				(_parent == null ? Scene.Roots : _parent._children).Remove(this);
				_parent = value;
				(_parent == null ? Scene.Roots : _parent._children).Add(this);
				position = world;
				Scene.Changed(gameObject);
			}
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return new Coroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			foreach (var coroutine in Scene.Coroutines.Where(x => x.Owner == this))
			{
				coroutine.Done = true;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
