// Stand-in for Unity's UnityEngine.GameObject: components, active state, Find, SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Components sit in one list searched in attach order, with the transform attached first.
	/// AddComponent adds any missing RequireComponent types before the new component. Activity,
	/// Find and child searches read the parent chain and Engine's object list.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_Active = true, m_PrefabRoot;

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Engine.s_Objects.Add(this);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

		internal bool IsPrefab
		{
			get
			{
				var t = m_Transform;
				while (!(t.m_Parent is null))
					t = t.m_Parent;
				return t.m_GameObject.m_PrefabRoot;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value)
				return;
			m_Active = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.Added(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return type == typeof(RectTransform) ? m_Transform.MakeRect() : m_Transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!(GetComponent(req.m_Type0) is Component))
					AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		internal object GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() => (T)GetComponent(typeof(T));

		public T GetComponentInChildren<T>()
		{
			foreach (var g in Engine.Subtree(this))
				if (g.activeInHierarchy && g.GetComponent(typeof(T)) is T c)
					return c;
			return default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			foreach (var g in Engine.Subtree(this))
				if (includeInactive || g.activeInHierarchy)
					foreach (var c in g.m_Components)
						if (c is T t)
							list.Add(t);
			return list.ToArray();
		}

		public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, false, null);
		public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, true, value);
		public void BroadcastMessage(string methodName) => Broadcast(methodName, false, null);
		public void BroadcastMessage(string methodName, object parameter) => Broadcast(methodName, true, parameter);

		void Broadcast(string methodName, bool hasArg, object arg)
		{
			foreach (var g in Engine.Subtree(this))
				Engine.SendMessage(g, methodName, hasArg, arg);
		}

		// Active scene objects only; a name with '/' is a path of child names.
		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split('/');
			foreach (var g in Engine.s_Objects)
			{
				if (g.m_Destroyed || g.name != parts[0] || !g.activeInHierarchy || g.IsPrefab)
					continue;
				var t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (!(t is null) && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}
	}
}
