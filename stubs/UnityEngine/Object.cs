// Stands in for the Unity 4 engine's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour with its messages and coroutines. No rendering; Host (Host.cs) drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_destroyed;
			bool bNull = (object)b == null || b.m_destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return ReferenceEquals(this, o); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o)
		{
			if (o != null)
				Host.s_pendingDestroy.Add(o);
		}

		public static void DestroyImmediate(Object o)
		{
			if (o == null)
				return;
			if (o is GameObject)
				((GameObject)o).DestroyTree();
			else if (o is Component)
				((Component)o).gameObject.RemoveComponent((Component)o);
			else
				o.m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go != null)
				go.transform.root.gameObject.m_keep = true;
		}

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied, and anything else throws InvalidCastException;
			// Unity's Instantiate also clones a component together with its object.
			return ((GameObject)original).Clone();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in Host.s_objects.ToArray())
				if (go.activeInHierarchy)
					found.AddRange(go.m_components.FindAll(c => type.IsInstanceOfType(c)));
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_keep;
		internal bool m_prefab;
		bool m_active = true;

		/// <summary>
		/// Takes any string; Unity throws when the tag isn't defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.m_gameObject = this;
			m_components.Add(transform);
			Host.s_objects.Add(this);
		}

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get { return m_active && !m_destroyed && !m_prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool active)
		{
			if (active == m_active)
				return;
			bool wasActive = activeInHierarchy;
			m_active = active;
			if (wasActive != activeInHierarchy)
				Host.Activated(this, active);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (activeInHierarchy && !Host.s_building)
				Host.Wake(c);
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (activeInHierarchy)
				Host.Sleep(c, true);
			c.m_destroyed = true;
			m_components.Remove(c);
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type) { return m_components.Find(c => type.IsInstanceOfType(c)); }

		public T[] GetComponents<T>() where T : class
		{
			return m_components.FindAll(c => c is T).ConvertAll(c => c as T).ToArray();
		}

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public static GameObject Find(string name)
		{
			// Matches the whole name only; Unity's Find also accepts a path such as Parent/Child.
			return Host.s_objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy)
				return;
			// A message nobody handles is dropped silently; Unity's default RequireReceiver option
			// logs an error.
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour)
					Host.Send((MonoBehaviour)c, methodName, value);
		}

		internal void DestroyTree()
		{
			if (m_destroyed)
				return;
			foreach (Transform child in transform.m_children.ToArray())
				child.gameObject.DestroyTree();
			if (activeInHierarchy)
				foreach (Component c in m_components.ToArray())
					Host.Sleep(c, true);
			m_destroyed = true;
			foreach (Component c in m_components)
				c.m_destroyed = true;
			transform.parent = null;
			Host.s_objects.Remove(this);
		}

		internal GameObject Clone()
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			bool building = Host.s_building;
			Host.s_building = true;
			GameObject copy = CloneTree(map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			copy.name = name + "(Clone)";
			Host.s_building = building;
			if (!building)
				Host.Activated(copy, true);
			return copy;
		}

		GameObject CloneTree(Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.layer = layer;
			copy.m_active = m_active;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.rotation = transform.rotation;
			foreach (Component c in m_components)
				if (!(c is Transform))
					map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in transform.m_children)
				child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				// Copies every instance field, private and unserialized ones too; Unity's
				// Instantiate copies only serialized fields.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(from);
					if (value != null && map.ContainsKey(value))
						value = map[value];
					else if (value is IList && value.GetType().IsGenericType)
					{
						IList list = (IList)Activator.CreateInstance(value.GetType());
						foreach (object item in (IList)value)
							list.Add(item != null && map.ContainsKey(item) ? map[item] : item);
						value = list;
					}
					f.SetValue(to, value);
				}
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SendMessage(string methodName, object value = null) { m_gameObject.SendMessage(methodName, value); }
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> m_children = new List<Transform>();
		Transform m_parent;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			// Adds local positions up the chain, ignoring parent rotation and scale, unlike
			// Unity's full transform.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = newParent;
			if (m_parent != null)
				m_parent.m_children.Add(this);
			if (worldPositionStays)
				position = world;
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public Transform FindChild(string name) { return m_children.Find(t => t.name == name); }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled)
					return;
				m_enabled = value;
				if (this is MonoBehaviour && gameObject.activeInHierarchy && ((MonoBehaviour)this).m_awake)
					Host.Send((MonoBehaviour)this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awake;
		internal bool m_started;
		internal List<Coroutine> m_coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return StartCoroutine((IEnumerator)Host.Send(this, methodName, value), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			m_coroutines.Add(co);
			co.MoveNext();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_coroutines.FindAll(c => c.m_methodName == methodName))
				co.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_coroutines.ToArray())
				co.Stop();
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour m_owner;
		readonly IEnumerator m_routine;
		internal readonly string m_methodName;
		internal object m_wait;
		internal float m_resumeTime;
		int m_frame;
		bool m_atEndOfFrame;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner;
			m_routine = routine;
			m_methodName = methodName;
		}

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		// Whether it may go on in this phase of the frame (endOfFrame: after the frame's updates)
		internal bool Ready(bool endOfFrame)
		{
			if (m_wait is WaitForEndOfFrame)
				return !m_done && endOfFrame && !(m_frame == Time.frameCount && m_atEndOfFrame);
			if (m_done || endOfFrame || m_frame == Time.frameCount)
				return false;
			if (m_wait is WaitForSeconds)
				return Time.time >= m_resumeTime;
			return !(m_wait is Coroutine) || ((Coroutine)m_wait).m_done;
		}

		internal void MoveNext()
		{
			bool more;
			try
			{
				more = m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Host.Error(e);
				more = false;
			}
			if (!more || m_done)
			{
				Stop();
				return;
			}
			m_wait = m_routine.Current;
			m_frame = Time.frameCount;
			m_atEndOfFrame = Host.s_endOfFrame;
			if (m_wait is WaitForSeconds)
				m_resumeTime = Time.time + ((WaitForSeconds)m_wait).m_seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
