// Stand-in for UnityEngine.GameObject: components, activation and the scene's object list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A scene object: a Transform plus components. Every GameObject not yet destroyed is in All.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();

		internal readonly List<Component> ComponentList = new List<Component>();
		private bool active = true;

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			All.Add(this);
			AddComponentInternal(typeof(Transform), false);
			foreach(Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform
		{
			get { return (Transform)ComponentList[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return active && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		/// <summary>
		/// Sends Awake/OnEnable or OnDisable to every object of the subtree whose activeInHierarchy changes.
		/// </summary>
		public void SetActive(bool value)
		{
			if(active != value)
			{
				TrackActivation(delegate { active = value; });
			}
		}

		/// <summary>
		/// Runs the change, then notifies each object of the subtree whose activeInHierarchy it changed.
		/// </summary>
		internal void TrackActivation(Action change)
		{
			List<GameObject> tree = Subtree();
			var before = new bool[tree.Count];
			for(int i = 0; i < tree.Count; i++)
			{
				before[i] = tree[i].activeInHierarchy;
			}
			change();
			for(int i = 0; i < tree.Count; i++)
			{
				if(before[i] != tree[i].activeInHierarchy)
				{
					tree[i].OnActivationChanged(!before[i]);
				}
			}
		}

		private void OnActivationChanged(bool nowActive)
		{
			foreach(Component c in ComponentList.ToArray())
			{
				var b = c as Behaviour;
				if(b == null || c.destroyed)
				{
					continue;
				}
				if(nowActive)
				{
					Host.Awaken(b);
				}
				else if(b.enabled)
				{
					Host.Send(b, "OnDisable");
				}
			}
		}

		/// <summary>
		/// This object and all its descendants, parents first.
		/// </summary>
		internal List<GameObject> Subtree()
		{
			var list = new List<GameObject>();
			list.Add(this);
			for(int i = 0; i < list.Count; i++)
			{
				foreach(Transform child in list[i].transform.Children)
				{
					list.Add(child.gameObject);
				}
			}
			return list;
		}

		public Component AddComponent(Type componentType)
		{
			return AddComponentInternal(componentType, true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponentInternal(Type componentType, bool awaken)
		{
			foreach(RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if(GetComponent(required.m_Type0) == null)
				{
					AddComponentInternal(required.m_Type0, awaken);
				}
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			ComponentList.Add(c);
			var b = c as Behaviour;
			if(awaken && b != null && activeInHierarchy)
			{
				Host.Awaken(b);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in ComponentList)
			{
				if(type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach(Component c in ComponentList)
			{
				if(c is T && !c.destroyed)
				{
					result.Add((T)(object)c);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>
		/// Components of active objects of the subtree, or of all of them with includeInactive.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			foreach(GameObject go in Subtree())
			{
				if(includeInactive || go.activeInHierarchy)
				{
					result.AddRange(go.GetComponents<T>());
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// The first component of the type on this object or an active parent.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for(Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if(found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach(GameObject go in All)
			{
				if(go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		internal override void DestroyNow()
		{
			if(destroyed)
			{
				return;
			}
			foreach(Transform child in transform.Children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			bool wasActive = activeInHierarchy;
			foreach(Component c in ComponentList.ToArray())
			{
				c.Teardown(wasActive, false);
			}
			transform.Detach();
			destroyed = true;
			All.Remove(this);
		}
	}
}
