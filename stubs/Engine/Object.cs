// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
// No rendering: a GameObject is a named node in a hierarchy holding components; messages are called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		internal bool m_bDestroyed;
		string m_strName = string.Empty;

		public string name
		{
			get { return GetName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetName() { return m_strName; }
		internal virtual void SetObjectName(string a_strName) { m_strName = a_strName; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object a_obj) { return ReferenceEquals(a_obj, null) || a_obj.m_bDestroyed; }

		public static implicit operator bool(Object a_obj) { return !IsNull(a_obj); }

		// As in Unity: a destroyed object equals null; two references compare as the same object or not.
		public static bool operator ==(Object a_a, Object a_b)
		{
			bool bANull = ReferenceEquals(a_a, null), bBNull = ReferenceEquals(a_b, null);
			if (bANull && bBNull)
				return true;
			if (bANull)
				return a_b.m_bDestroyed;
			if (bBNull)
				return a_a.m_bDestroyed;
			return ReferenceEquals(a_a, a_b);
		}

		public static bool operator !=(Object a_a, Object a_b) { return !(a_a == a_b); }

		public override bool Equals(object a_other)
		{
			if (a_other != null && !(a_other is Object))
				return false;
			return this == (Object)a_other;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		internal Object CloneAsset() { return (Object)MemberwiseClone(); }

		// Destroy is deferred to the end of the frame (or after a_fDelay seconds of game time).
		public static void Destroy(Object a_obj) { Destroy(a_obj, 0f); }
		public static void Destroy(Object a_obj, float a_fDelay) { StandIn.ScheduleDestroy(a_obj, a_fDelay); }

		/// <summary>
		/// Does nothing in this stub; Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object a_obj) { }

		public static Object Instantiate(Object a_original) { return Cloner.Clone(a_original, null, null); }
		public static Object Instantiate(Object a_original, Vector3 a_vtPos, Quaternion a_rot) { return Cloner.Clone(a_original, a_vtPos, a_rot); }
		public static T Instantiate<T>(T a_original) where T : Object { return (T)Cloner.Clone(a_original, null, null); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_ltComponents = new List<Component>();
		internal Transform m_transform;
		internal bool m_bActiveSelf = true;
		internal bool m_bPrefab;
		internal bool m_bPlaceholder;

		public GameObject() : this("New Game Object") { }

		public GameObject(string a_strName)
		{
			name = a_strName;
			// Every new object gets a RectTransform in this stub, while Unity gives a plain
			// Transform unless a UI component needs the RectTransform.
			m_transform = new RectTransform();
			m_transform.m_gameObject = this;
			m_ltComponents.Add(m_transform);
			StandIn.s_ltObjects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_bActiveSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}

		// In the scene (not part of a prefab) and not destroyed.
		internal bool isLive
		{
			get
			{
				Transform tr = m_transform;
				while (tr.m_parent != null)
					tr = tr.m_parent;
				return !m_bDestroyed && !tr.m_gameObject.m_bPrefab;
			}
		}

		public void SetActive(bool a_bActive)
		{
			if (m_bActiveSelf == a_bActive)
				return;
			m_bActiveSelf = a_bActive;
			Lifecycle.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type a_type)
		{
			Component comp = Lifecycle.Attach(this, a_type);
			Placeholders.Fill(comp);
			Lifecycle.Refresh(comp);
			return comp;
		}

		public Component GetComponent(Type a_type)
		{
			for (int i = 0; i < m_ltComponents.Count; i++)
			{
				if (a_type.IsInstanceOfType(m_ltComponents[i]) && !m_ltComponents[i].m_bDestroyed)
					return m_ltComponents[i];
			}
			return AddIfPlaceholder(a_type);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool a_bIncludeInactive)
		{
			List<T> lt = new List<T>();
			Collect(lt, a_bIncludeInactive);
			if (lt.Count > 0)
				return lt[0];
			return (T)(object)AddIfPlaceholder(typeof(T));
		}

		// A placeholder is lenient: a missing component is added; elsewhere there is none.
		Component AddIfPlaceholder(Type a_type)
		{
			if (m_bPlaceholder && Placeholders.CanAdd(a_type))
				return AddComponent(a_type);
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool a_bIncludeInactive)
		{
			List<T> lt = new List<T>();
			Collect(lt, a_bIncludeInactive);
			return lt.ToArray();
		}

		void Collect<T>(List<T> a_lt, bool a_bIncludeInactive)
		{
			if (!a_bIncludeInactive && !activeInHierarchy)
				return;
			for (int i = 0; i < m_ltComponents.Count; i++)
			{
				if (m_ltComponents[i] is T && !m_ltComponents[i].m_bDestroyed)
					a_lt.Add((T)(object)m_ltComponents[i]);
			}
			for (int i = 0; i < m_transform.m_ltChildren.Count; i++)
				m_transform.m_ltChildren[i].m_gameObject.Collect(a_lt, a_bIncludeInactive);
		}

		// Calls the named method (any access, 0 or 1 parameter) on every MonoBehaviour of this object.
		public void SendMessage(string a_strMethod) { SendMessage(a_strMethod, null); }

		public void SendMessage(string a_strMethod, object a_value)
		{
			bool bFound = false;
			foreach (Component comp in m_ltComponents.ToArray())
			{
				if (comp is MonoBehaviour && Messages.Send(comp, a_strMethod, a_value))
					bFound = true;
			}
			if (!bFound)
				Debug.LogError("SendMessage " + a_strMethod + " has no receiver!");
		}

		// Finds an active object in the scene by name (prefabs are not in the scene).
		public static GameObject Find(string a_strName)
		{
			foreach (GameObject go in StandIn.s_ltObjects)
			{
				// Compares the whole name only, so a path such as "A/B" finds nothing here;
				// Unity's Find treats '/' as a path through the hierarchy.
				if (go.name == a_strName && go.activeInHierarchy && go.isLive)
					return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_bAwake;
		internal bool m_bEnableCalled;
		internal bool m_bStarted;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }

		internal override string GetName() { return m_gameObject.name; }
		internal override void SetObjectName(string a_strName) { if (m_gameObject != null) m_gameObject.name = a_strName; }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type a_type) { return m_gameObject.GetComponent(a_type); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool a_bIncludeInactive) { return m_gameObject.GetComponentInChildren<T>(a_bIncludeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool a_bIncludeInactive) { return m_gameObject.GetComponentsInChildren<T>(a_bIncludeInactive); }
		public void SendMessage(string a_strMethod) { m_gameObject.SendMessage(a_strMethod); }
		public void SendMessage(string a_strMethod, object a_value) { m_gameObject.SendMessage(a_strMethod, a_value); }
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_ltChildren = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value); }
		}

		public Vector3 position
		{
			// World position here uses only parent positions and scales and ignores parent
			// rotation, which Unity applies; under a rotated parent the result differs from Unity.
			get { return m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition); }
			set
			{
				if (m_parent == null) { localPosition = value; return; }
				Vector3 vtScale = m_parent.lossyScale, vtDelta = value - m_parent.position;
				localPosition = new Vector3(vtScale.x == 0 ? 0 : vtDelta.x / vtScale.x, vtScale.y == 0 ? 0 : vtDelta.y / vtScale.y, vtScale.z == 0 ? 0 : vtDelta.z / vtScale.z);
			}
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
		}

		public int childCount { get { return m_ltChildren.Count; } }

		// On a placeholder, missing children up to the index are made as placeholders.
		public Transform GetChild(int a_nIndex)
		{
			while (m_gameObject.m_bPlaceholder && a_nIndex >= m_ltChildren.Count && a_nIndex >= 0)
				Placeholders.NewChild("Child" + m_ltChildren.Count, this);
			return m_ltChildren[a_nIndex];
		}

		// Finds a child by name (a path with '/' goes down several levels). On a placeholder a missing
		// child is made as a named placeholder.
		public Transform Find(string a_strName)
		{
			Transform tr = this;
			foreach (string strPart in a_strName.Split('/'))
			{
				Transform trNext = null;
				foreach (Transform trChild in tr.m_ltChildren)
				{
					if (trChild.name == strPart && !trChild.m_bDestroyed)
					{
						trNext = trChild;
						break;
					}
				}
				if (trNext == null && tr.m_gameObject.m_bPlaceholder)
					trNext = Placeholders.NewChild(strPart, tr).transform;
				if (trNext == null)
					return null;
				tr = trNext;
			}
			return tr;
		}

		public void SetParent(Transform a_parent) { SetParent(a_parent, true); }

		/// <summary>
		/// The flag is ignored and the local values stay as they are, so the world position can
		/// change; Unity with true adjusts the local values to keep the world position.
		/// </summary>
		public void SetParent(Transform a_parent, bool a_bWorldPositionStays)
		{
			if (m_parent == a_parent)
				return;
			if (m_parent != null)
				m_parent.m_ltChildren.Remove(this);
			m_parent = a_parent;
			if (a_parent != null)
				a_parent.m_ltChildren.Add(this);
			Lifecycle.RefreshTree(m_gameObject);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_ltChildren.IndexOf(this); }

		public void SetSiblingIndex(int a_nIndex)
		{
			if (m_parent == null)
				return;
			m_parent.m_ltChildren.Remove(this);
			m_parent.m_ltChildren.Insert(Math.Min(Math.Max(a_nIndex, 0), m_parent.m_ltChildren.Count), this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		// Centred on the pivot, as the game's prefabs have it.
		public Rect rect
		{
			get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
		}
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value)
					return;
				m_bEnabled = value;
				if (m_gameObject != null)
					Lifecycle.Refresh(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator a_routine) { return Coroutines.Start(this, a_routine); }

		public Coroutine StartCoroutine(string a_strMethod) { return StartCoroutine(a_strMethod, null); }

		// Starts the named IEnumerator method (any access, 0 or 1 parameter).
		public Coroutine StartCoroutine(string a_strMethod, object a_value)
		{
			MethodInfo method = Messages.FindMethod(GetType(), a_strMethod, a_value != null ? 1 : -1);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + a_strMethod + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new object[] { a_value } : null;
			IEnumerator routine = (IEnumerator)method.Invoke(this, args);
			Coroutine co = Coroutines.Start(this, routine);
			if (co != null)
				co.m_strMethod = a_strMethod;
			return co;
		}

		// Stops the routines this behaviour started by the name a_strMethod.
		public void StopCoroutine(string a_strMethod) { Coroutines.StopAll(this, a_strMethod); }

		// Calls the named method (any access, no parameter) after a_fTime seconds of game time.
		public void Invoke(string a_strMethod, float a_fTime) { StandIn.s_ltInvokes.Add(new StandIn.PendingInvoke { m_owner = this, m_strMethod = a_strMethod, m_fTime = Time.time + a_fTime }); }

		public static void print(object a_message) { Debug.Log(a_message); }
	}
}
