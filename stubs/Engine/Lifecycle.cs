// Stand-in for the Unity engine's object lifecycle: message calls (Awake, OnEnable, Start, ...), SendMessage,
// Instantiate (cloning a GameObject tree) and the blank placeholders that stand in for scene and prefab content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags FLAGS = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_dicCache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived declaration of a method with that name; a_nParams: 0, 1, or -1 for 0 or 1.
		internal static MethodInfo FindMethod(Type a_type, string a_strName, int a_nParams)
		{
			var key = (a_type, a_strName, a_nParams);
			MethodInfo found;
			if (s_dicCache.TryGetValue(key, out found))
				return found;
			for (Type t = a_type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(FLAGS))
				{
					if (method.Name != a_strName || method.IsGenericMethodDefinition)
						continue;
					int nCount = method.GetParameters().Length;
					if (nCount == a_nParams || (a_nParams == -1 && nCount <= 1))
					{
						found = method;
						break;
					}
				}
			}
			s_dicCache[key] = found;
			return found;
		}

		internal static object Invoke(MethodInfo a_method, object a_target, object[] a_args)
		{
			try
			{
				return a_method.Invoke(a_target, a_args);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			return null;
		}

		// Calls a Unity message (no parameter); an IEnumerator Start runs as a coroutine.
		internal static void Call(Component a_comp, string a_strName)
		{
			MethodInfo method = FindMethod(a_comp.GetType(), a_strName, 0);
			if (method == null)
				return;
			object ret = Invoke(method, a_comp, null);
			if (ret is IEnumerator && a_comp is MonoBehaviour)
				Coroutines.Start((MonoBehaviour)a_comp, (IEnumerator)ret);
		}

		internal static bool Has(Component a_comp, string a_strName) { return FindMethod(a_comp.GetType(), a_strName, 0) != null; }

		internal static bool Send(Component a_comp, string a_strName, object a_value)
		{
			MethodInfo method = FindMethod(a_comp.GetType(), a_strName, 1);
			if (method != null && (a_value == null || method.GetParameters()[0].ParameterType.IsInstanceOfType(a_value)))
			{
				Invoke(method, a_comp, new object[] { a_value });
				return true;
			}
			method = FindMethod(a_comp.GetType(), a_strName, 0);
			if (method == null)
				return false;
			Invoke(method, a_comp, null);
			return true;
		}
	}

	internal static class Lifecycle
	{
		internal static Component Attach(GameObject a_go, Type a_type)
		{
			Component comp = (Component)Activator.CreateInstance(a_type, true);
			comp.m_gameObject = a_go;
			a_go.m_ltComponents.Add(comp);
			return comp;
		}

		// Brings a MonoBehaviour's messages in line with its state: Awake and OnEnable once it is live and
		// active (Start queued for the next frame), OnDisable when it goes inactive or is disabled.
		internal static void Refresh(Component a_comp)
		{
			MonoBehaviour mb = a_comp as MonoBehaviour;
			if (mb == null || mb.m_bDestroyed)
				return;
			GameObject go = mb.m_gameObject;
			if (go.isLive && go.activeInHierarchy)
			{
				if (!mb.m_bAwake)
				{
					mb.m_bAwake = true;
					Messages.Call(mb, "Awake");
				}
				if (mb.m_bDestroyed || !go.activeInHierarchy)
					return;
				if (mb.m_bEnabled && !mb.m_bEnableCalled)
				{
					mb.m_bEnableCalled = true;
					Messages.Call(mb, "OnEnable");
					if (!mb.m_bStarted && !StandIn.s_ltStartPending.Contains(mb))
						StandIn.s_ltStartPending.Add(mb);
				}
				else if (!mb.m_bEnabled && mb.m_bEnableCalled)
				{
					mb.m_bEnableCalled = false;
					Messages.Call(mb, "OnDisable");
				}
			}
			else
				Disable(mb);
		}

		internal static void RefreshTree(GameObject a_go)
		{
			foreach (Component comp in a_go.m_ltComponents.ToArray())
				Refresh(comp);
			foreach (Transform child in a_go.m_transform.m_ltChildren.ToArray())
				RefreshTree(child.m_gameObject);
		}

		// Destroys an object now: OnDisable, then OnDestroy on the components that were awakened.
		internal static void DestroyNow(Object a_obj)
		{
			if (a_obj == null)
				return;
			GameObject go = a_obj as GameObject;
			if (go == null && a_obj is Transform)
				go = ((Transform)a_obj).m_gameObject;
			if (go != null)
			{
				List<GameObject> ltTree = new List<GameObject>();
				CollectTree(go, ltTree);
				foreach (GameObject goItem in ltTree)
				{
					foreach (Component comp in goItem.m_ltComponents.ToArray())
						Disable(comp);
				}
				foreach (GameObject goItem in ltTree)
				{
					foreach (Component comp in goItem.m_ltComponents.ToArray())
					{
						if (comp.m_bAwake)
							Messages.Call(comp, "OnDestroy");
						comp.m_bDestroyed = true;
					}
					goItem.m_bDestroyed = true;
					StandIn.s_ltObjects.Remove(goItem);
				}
				if (go.m_transform.m_parent != null)
					go.m_transform.m_parent.m_ltChildren.Remove(go.m_transform);
				return;
			}
			Component compOne = a_obj as Component;
			if (compOne != null)
			{
				Disable(compOne);
				if (compOne.m_bAwake)
					Messages.Call(compOne, "OnDestroy");
				compOne.m_gameObject.m_ltComponents.Remove(compOne);
			}
			a_obj.m_bDestroyed = true;
		}

		// Out of play: OnDisable (once after OnEnable), and its coroutines stop.
		static void Disable(Component a_comp)
		{
			if (a_comp.m_bEnableCalled)
			{
				a_comp.m_bEnableCalled = false;
				Messages.Call(a_comp, "OnDisable");
			}
			if (a_comp is MonoBehaviour)
				Coroutines.StopAll((MonoBehaviour)a_comp);
		}

		internal static void CollectTree(GameObject a_go, List<GameObject> a_lt)
		{
			a_lt.Add(a_go);
			foreach (Transform child in a_go.m_transform.m_ltChildren)
				CollectTree(child.m_gameObject, a_lt);
		}
	}

	// Blank placeholders for what a scene or prefab would hold: each null serialized reference field of a new
	// component gets one. GameObject and Transform fields get a placeholder child object; component fields a
	// placeholder prefab named after the component type (not awakened until instantiated), or a child holding the
	// component where StandIn.PlaceholderIsPrefab says the type is part of its owner's tree; art a blank asset.
	internal static class Placeholders
	{
		const BindingFlags FLAGS = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly List<Component> s_ltFilling = new List<Component>();

		internal static bool CanAdd(Type a_type)
		{
			return typeof(Component).IsAssignableFrom(a_type) && !a_type.IsAbstract && !typeof(Transform).IsAssignableFrom(a_type);
		}

		internal static bool IsSerialized(FieldInfo a_field)
		{
			return !a_field.IsStatic && !a_field.IsInitOnly && !a_field.IsLiteral && !a_field.IsDefined(typeof(NonSerializedAttribute), false)
				&& (a_field.IsPublic || a_field.IsDefined(typeof(SerializeField), false));
		}

		static bool IsFillable(Type a_type)
		{
			if (a_type == typeof(GameObject) || a_type == typeof(Sprite) || a_type == typeof(Texture) || a_type == typeof(Texture2D)
				|| a_type == typeof(AudioClip) || a_type == typeof(Font) || a_type == typeof(TextAsset))
				return true;
			return typeof(Component).IsAssignableFrom(a_type) && !a_type.IsAbstract;
		}

		/// <summary>
		/// Unity leaves an unassigned serialized reference null, so a null check on it succeeds
		/// there; here each such field gets a blank placeholder, so code that tests the reference
		/// for null takes the other branch.
		/// </summary>
		internal static void Fill(Component a_comp)
		{
			Assembly asmEngine = typeof(Object).Assembly;
			s_ltFilling.Add(a_comp);
			try
			{
				for (Type t = a_comp.GetType(); t != null && t.Assembly != asmEngine; t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(FLAGS))
					{
						if (!IsSerialized(field))
							continue;
						Type typeField = field.FieldType;
						if (typeField.IsArray && typeField.GetArrayRank() == 1 && IsFillable(typeField.GetElementType()))
						{
							Type typeElem = typeField.GetElementType();
							Array arr = (Array)field.GetValue(a_comp);
							if (arr == null)
							{
								arr = Array.CreateInstance(typeElem, StandIn.PlaceholderArrayLength(field));
								field.SetValue(a_comp, arr);
							}
							for (int i = 0; i < arr.Length; i++)
							{
								if (arr.GetValue(i) == null)
									arr.SetValue(Make(typeElem, a_comp, field.Name + i), i);
							}
						}
						else if (IsFillable(typeField) && field.GetValue(a_comp) == null)
						{
							field.SetValue(a_comp, Make(typeField, a_comp, field.Name));
						}
					}
				}
			}
			finally
			{
				s_ltFilling.Remove(a_comp);
			}
		}

		static object Make(Type a_type, Component a_owner, string a_strName)
		{
			if (a_type == typeof(GameObject))
				return NewChild(a_strName, a_owner.transform);
			if (typeof(Transform).IsAssignableFrom(a_type))
				return NewChild(a_strName, a_owner.transform).transform;
			if (typeof(Component).IsAssignableFrom(a_type))
			{
				// A prefab that refers back to a type being filled gets that same object (no endless nesting).
				foreach (Component comp in s_ltFilling)
				{
					if (a_type.IsInstanceOfType(comp))
						return comp;
				}
				if (a_owner != null && !StandIn.PlaceholderIsPrefab(a_type))
					return NewChild(a_strName, a_owner.transform).AddComponent(a_type);
				return NewPrefab(a_type.Name).AddComponent(a_type);
			}
			if (a_type == typeof(Sprite))
				return Sprite.Blank(a_strName);
			if (a_type == typeof(Texture) || a_type == typeof(Texture2D))
				return new Texture2D(2, 2) { name = a_strName };
			if (a_type == typeof(AudioClip))
				return new AudioClip { name = a_strName };
			if (a_type == typeof(Font))
				return new Font { name = a_strName };
			if (a_type == typeof(TextAsset))
				return new TextAsset(new byte[0]) { name = a_strName };
			return null;
		}

		static GameObject NewPrefab(string a_strName)
		{
			GameObject go = StandIn.NewPrefab(a_strName);
			go.m_bPlaceholder = true;
			return go;
		}

		internal static GameObject NewChild(string a_strName, Transform a_parent)
		{
			GameObject go = new GameObject(a_strName);
			go.m_bPlaceholder = true;
			go.m_transform.SetParent(a_parent);
			return go;
		}

		// A placeholder of an asset type for Resources/AssetBundle loads (a GameObject comes as a placeholder prefab).
		internal static Object Asset(Type a_type, string a_strName)
		{
			if (a_type == typeof(GameObject) || a_type == typeof(Object))
				return NewPrefab(a_strName);
			return Make(a_type, null, a_strName) as Object;
		}
	}

	// Instantiate: clones a GameObject tree with its components; the serialized fields are copied, and
	// references to objects inside the cloned tree point at their clones. The clone is live and awakened.
	internal static class Cloner
	{
		const BindingFlags FLAGS = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Clone(Object a_original, Vector3? a_vtPos, Quaternion? a_rot)
		{
			GameObject goSrc = a_original as GameObject;
			if (goSrc == null && a_original is Component)
				goSrc = ((Component)a_original).m_gameObject;
			if (goSrc == null)
			{
				Object asset = a_original.CloneAsset();
				asset.name = a_original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> dicMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject goNew = CloneTree(goSrc, dicMap);
			goNew.name = goSrc.name + "(Clone)";
			if (a_vtPos.HasValue)
			{
				goNew.m_transform.localPosition = a_vtPos.Value;
				goNew.m_transform.localRotation = a_rot.Value;
			}
			foreach (KeyValuePair<Object, Object> pair in dicMap)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, dicMap);
			}
			foreach (Object obj in dicMap.Values)
			{
				if (obj is Component)
					Placeholders.Fill((Component)obj);
			}
			Lifecycle.RefreshTree(goNew);
			return dicMap[a_original];
		}

		static GameObject CloneTree(GameObject a_src, Dictionary<Object, Object> a_dicMap)
		{
			GameObject go = new GameObject(a_src.name);
			go.m_bActiveSelf = a_src.m_bActiveSelf;
			go.m_bPlaceholder = a_src.m_bPlaceholder;
			a_dicMap[a_src] = go;
			Transform trSrc = a_src.m_transform, trNew = go.m_transform;
			a_dicMap[trSrc] = trNew;
			trNew.localPosition = trSrc.localPosition;
			trNew.localScale = trSrc.localScale;
			trNew.localRotation = trSrc.localRotation;
			RectTransform rtSrc = trSrc as RectTransform, rtNew = trNew as RectTransform;
			if (rtSrc != null && rtNew != null)
			{
				rtNew.sizeDelta = rtSrc.sizeDelta;
			}
			foreach (Component comp in a_src.m_ltComponents)
			{
				if (comp is Transform || comp.m_bDestroyed)
					continue;
				a_dicMap[comp] = Lifecycle.Attach(go, comp.GetType());
			}
			foreach (Transform child in trSrc.m_ltChildren)
			{
				GameObject goChild = CloneTree(child.m_gameObject, a_dicMap);
				goChild.m_transform.m_parent = trNew;
				trNew.m_ltChildren.Add(goChild.m_transform);
			}
			return go;
		}

		static void CopyFields(Component a_src, Component a_dst, Dictionary<Object, Object> a_dicMap)
		{
			Assembly asmEngine = typeof(Object).Assembly;
			for (Type t = a_src.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool bEngine = t.Assembly == asmEngine;
				foreach (FieldInfo field in t.GetFields(FLAGS))
				{
					// A UnityEvent field is skipped, so the clone keeps whatever event its own
					// constructor or field initializer made and none of the original's listeners;
					// Unity's Instantiate copies an event's persistent listeners to the clone.
					if (field.IsStatic || field.IsLiteral || typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType))
						continue;
					if (!bEngine && !(Placeholders.IsSerialized(field) && IsSerializable(field.FieldType)))
						continue;
					field.SetValue(a_dst, CopyValue(field.GetValue(a_src), a_dicMap));
				}
			}
		}

		/// <summary>
		/// No custom [Serializable] class or struct outside the UnityEngine namespace passes this
		/// test, so such a field of a game component keeps the clone's fresh default value; Unity
		/// copies such a field member by member.
		/// </summary>
		static bool IsSerializable(Type a_type)
		{
			if (a_type.IsPrimitive || a_type.IsEnum || a_type == typeof(string) || typeof(Object).IsAssignableFrom(a_type))
				return true;
			if (a_type.IsValueType && a_type.Namespace == "UnityEngine")
				return true;
			if (a_type.IsArray)
				return a_type.GetArrayRank() == 1 && IsSerializable(a_type.GetElementType());
			if (a_type.IsGenericType && a_type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(a_type.GetGenericArguments()[0]);
			return false;
		}

		static object CopyValue(object a_value, Dictionary<Object, Object> a_dicMap)
		{
			if (a_value == null)
				return null;
			Object obj = a_value as Object;
			if (obj != null)
			{
				Object mapped;
				return a_dicMap.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			// A layout's padding is a serialized class: each copy gets its own, as in Unity.
			RectOffset offset = a_value as RectOffset;
			if (offset != null)
				return new RectOffset(offset.left, offset.right, offset.top, offset.bottom);
			Array arr = a_value as Array;
			if (arr != null && arr.Rank == 1)
			{
				Array arrNew = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
					arrNew.SetValue(CopyValue(arr.GetValue(i), a_dicMap), i);
				return arrNew;
			}
			Type type = a_value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList ltNew = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)a_value)
					ltNew.Add(CopyValue(item, a_dicMap));
				return ltNew;
			}
			return a_value;
		}
	}
}
