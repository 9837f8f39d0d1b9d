// Stand-in only: Object.Instantiate's deep copy of a GameObject tree, with its components' field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies what Unity serializes: public fields of scripts (values, strings, arrays and lists, and references,
	/// which are pointed at the copies when they lie inside the tree). Stand-in components copy all their fields.
	/// </summary>
	internal static class Cloner
	{
		internal static Transform TransformOf(Object o)
		{
			var go = o as GameObject;
			if(go != null)
			{
				return go.transform;
			}
			var c = o as Component;
			return c != null ? c.transform : null;
		}

		internal static Object Clone(Object original)
		{
			var go = original as GameObject;
			var component = original as Component;
			if(go == null && component == null)
			{
				return CloneAsset(original);
			}
			GameObject source = go != null ? go : component.gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach(KeyValuePair<Object, Object> pair in map)
			{
				if(pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			copy.name = source.name + "(Clone)";
			foreach(GameObject g in copy.Subtree())
			{
				if(g.activeInHierarchy)
				{
					foreach(Component c in g.ComponentList.ToArray())
					{
						var b = c as Behaviour;
						if(b != null)
						{
							Host.Awaken(b);
						}
					}
				}
			}
			return go != null ? (Object)copy : map[component];
		}

		/// <summary>
		/// Assets (materials, textures, meshes) are copied field by field.
		/// </summary>
		private static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if(!source.activeSelf)
			{
				copy.SetActive(false);
			}
			if(parent != null)
			{
				copy.transform.SetParent(parent, false);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach(Component c in source.ComponentList)
			{
				if(!(c is Transform))
				{
					map[c] = copy.AddComponentInternal(c.GetType(), false);
				}
			}
			foreach(Transform child in source.transform.Children)
			{
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			bool standIn = source.GetType().Assembly == typeof(Object).Assembly;
			for(Type t = source.GetType(); t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity also copies a private script field marked SerializeField, but here
					// every non-public field of a script is skipped and keeps the copy's own
					// default.
					if(f.IsInitOnly || f.IsNotSerialized || (!standIn && !f.IsPublic) || typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					object value;
					if(TryCopyValue(f.GetValue(source), map, standIn, out value))
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		private static bool TryCopyValue(object value, Dictionary<Object, Object> map, bool standIn, out object copy)
		{
			copy = value;
			if(value == null || value is string || value.GetType().IsValueType)
			{
				return true;
			}
			var obj = value as Object;
			if(obj != null)
			{
				Object mapped;
				if(map.TryGetValue(obj, out mapped))
				{
					copy = mapped;
				}
				return true;
			}
			var array = value as Array;
			if(array != null)
			{
				Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for(int i = 0; i < array.Length; i++)
				{
					object element;
					TryCopyValue(array.GetValue(i), map, standIn, out element);
					newArray.SetValue(element, i);
				}
				copy = newArray;
				return true;
			}
			if(standIn && value is IDictionary)
			{
				copy = Activator.CreateInstance(value.GetType(), value);
				return true;
			}
			var list = value as IList;
			if(list != null && value.GetType().IsGenericType)
			{
				var newList = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list)
				{
					object element;
					TryCopyValue(item, map, standIn, out element);
					newList.Add(element);
				}
				copy = newList;
				return true;
			}
			// A script field holding any other object, such as an instance of a Serializable
			// class, gives false here, so the copy keeps its own default value, whereas Unity
			// copies such an object field by field.
			return standIn;
		}
	}
}
