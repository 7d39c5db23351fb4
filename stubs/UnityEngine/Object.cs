// Stand-in for the Unity 4 engine: Object, GameObject and Component, as src/ uses them.
// No rendering: objects live in a plain hierarchy that the frame driver (Engine) runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity's objects as a plain tree. GameObjects hold components and child transforms,
	/// destroyed objects compare equal to null, and Instantiate clones a subtree before pointing
	/// the clone's references into its own copies.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o == null); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && this == null); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float delay)
		{
			if (obj == null) return;
			Engine.ScheduleDestroy(obj, delay);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.AllObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public static Object Instantiate(Object original) { return Instantiate(original, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, true); }

		static Object Instantiate(Object original, Vector3 position, Quaternion rotation, bool place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is neither a GameObject nor a Component is returned itself, not
			// copied, unlike Unity, which makes a new instance of an asset such as a material.
			if (source == null) return original;
			var map = new Dictionary<object, object>();
			GameObject clone = source.CloneTree(null, map);
			clone.name = source.name + "(Clone)";
			if (place) { clone.transform.localPosition = position; clone.transform.localRotation = rotation; }
			else if (source.isAsset) { clone.transform.localPosition = source.transform.localPosition; }
			foreach (var pair in map)
				if (pair.Value is Component c) RemapFields(c, map);
			Engine.Register(clone);
			clone.AwakeTree();
			if (original is Component comp) return (Object)map[comp];
			return clone;
		}

		static void RemapFields(Component c, Dictionary<object, object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.FieldType.IsValueType) continue;
					object v = f.GetValue(c);
					if (v == null) continue;
					// A field that holds an array keeps the same array, still pointing at the
					// original objects; only generic lists are copied and remapped.
					if (map.TryGetValue(v, out object nv)) f.SetValue(c, nv);
					else if (v is System.Collections.IList list && !(v is Array) && v.GetType().IsGenericType)
					{
						var copy = (System.Collections.IList)Activator.CreateInstance(v.GetType());
						foreach (object item in list) copy.Add(item != null && map.TryGetValue(item, out object ni) ? ni : item);
						f.SetValue(c, copy);
					}
				}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		internal bool awakened;
		/// <summary>Has been active in the scene, so a script that a placeholder finds on it has had its Awake, as in Unity.</summary>
		internal bool wasActive;
		/// <summary>Stands for what a scene or prefab would hold: missing children and components are made on demand.</summary>
		public bool isPlaceholder;
		public Transform transform { get; private set; }
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			if (register) Engine.Register(this);
			awakened = true;
		}

		/// <summary>Makes a placeholder object, as a scene builder would: lenient on missing children and components.</summary>
		public static GameObject CreatePlaceholder(string name, Transform parent = null)
		{
			var go = new GameObject(name, parent == null) { isPlaceholder = true };
			if (parent != null) go.transform.SetParentLocal(parent);
			return go;
		}

		internal static GameObject CreateAsset(string name)
		{
			var go = new GameObject(name, false) { isPlaceholder = true, isAsset = true };
			return go;
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && !isAsset && activeSelfValue && (transform.parent == null ? Engine.IsRegistered(this) : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (!was && now) ActivateTree();
			else if (was && !now) DeactivateTree();
		}

		internal void ActivateTree()
		{
			if (!activeInHierarchy) return;
			wasActive = true;
			foreach (Component c in components.ToArray())
				if (c is Behaviour b) b.Activate();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.ActivateTree();
		}

		internal void DeactivateTree()
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour b) b.Deactivate();
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelfValue) child.gameObject.DeactivateTree();
		}

		internal void AwakeTree() { ActivateTree(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (c is Behaviour b && activeInHierarchy) b.Activate();
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			if (isPlaceholder && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
			{
				Component added = AddComponent(type);
				if (added is Behaviour b && !b.awoken && wasActive && !Engine.building) { b.awoken = true; Engine.Call(b, "Awake"); }
				return added;
			}
			return null;
		}

		/// <summary>Stand-in helper: the component if the object has one, never made on demand.</summary>
		public T GetExistingComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T t) return t;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T t) return t;
			foreach (Transform child in transform.children)
			{
				if (!child.gameObject.activeInHierarchy) continue;
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeInHierarchy && !isAsset) return;
			foreach (Component c in components) if (!c.destroyed && c is T t) list.Add(t);
			foreach (Transform child in transform.children) child.gameObject.CollectInChildren(list, includeInactive);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>
		/// Only an exact name matches here, so a path such as "Root/Child" finds nothing, unlike
		/// Unity, whose GameObject.Find also accepts a path; Engine.Find handles paths in this
		/// stub.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllObjects())
				if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}

		public void SendMessage(string methodName, object value = null) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			// Components are called even when this object is inactive, unlike Unity, which sends
			// no messages to an inactive object.
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
				if (m == null) continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				m.Invoke(c, ps.Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
		{
			var clone = new GameObject(name, false) { isPlaceholder = isPlaceholder, activeSelfValue = activeSelfValue, tag = tag };
			clone.awakened = false;
			map[this] = clone;
			map[transform] = clone.transform;
			clone.transform.CopyLocal(transform);
			if (parent != null) clone.transform.SetParentLocal(parent);
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = c.CloneFor(clone);
				clone.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.CloneTree(clone.transform, map);
			return clone;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		GameObject _gameObject;

		internal void Attach(GameObject go) { _gameObject = go; }

		internal virtual Component CloneFor(GameObject go)
		{
			// MemberwiseClone copies every field, private and non-serialized ones included, unlike
			// Unity, which copies only serialized fields and leaves the rest of a clone at its
			// defaults.
			var c = (Component)MemberwiseClone();
			c._gameObject = go;
			c.ResetClone();
			return c;
		}

		internal virtual void ResetClone() { }

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { _gameObject.SendMessage(methodName, value); }

		public Animation animation { get { return _gameObject.animation; } }
		public AudioSource audio { get { return _gameObject.audio; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Camera camera { get { return _gameObject.camera; } }
		public Collider collider { get { return _gameObject.collider; } }
	}
}
