// Stand-in for UnityEngine.Component: the part of a GameObject that reaches its siblings.
namespace UnityEngine
{
	/// <summary>
	/// Base of everything attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		private GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public Component GetComponent(System.Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		/// <summary>
		/// The box, in local space, of what this component shows; false when it shows nothing.
		/// Renderer.bounds asks the components of its object.
		/// </summary>
		internal virtual bool TryGetLocalBounds(out Bounds bounds)
		{
			bounds = new Bounds();
			return false;
		}

		internal override void DestroyNow()
		{
			if(destroyed)
			{
				return;
			}
			if(this is Transform)
			{
				owner.DestroyNow();
				return;
			}
			Teardown(owner.activeInHierarchy, true);
		}

		/// <summary>
		/// OnDisable and OnDestroy as Unity sends them, then removal from the object.
		/// </summary>
		internal void Teardown(bool wasActive, bool remove)
		{
			var b = this as Behaviour;
			if(b != null && wasActive && b.enabled && b.awoken)
			{
				Host.Send(b, "OnDisable");
			}
			if(b != null && b.awoken)
			{
				Host.Send(b, "OnDestroy");
			}
			destroyed = true;
			if(remove)
			{
				owner.ComponentList.Remove(this);
			}
		}
	}
}
