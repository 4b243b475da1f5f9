// Stand-in for Unity's UnityEngine.Transform and RectTransform: a parent/child hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World position, rotation and scale are worked out on each read from the parent chain.
	/// SetParent keeps them by default, and Engine.Refresh runs when the change alters whether the
	/// object is active in the hierarchy.
	/// </summary>
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_Position;
		internal Quaternion m_Rotation = Quaternion.identity;
		internal Vector3 m_Scale = Vector3.one;

		public Vector3 localPosition { get => m_Position; set => m_Position = value; }
		public Quaternion localRotation { get => m_Rotation; set => m_Rotation = value; }
		public Vector3 localScale { get => m_Scale; set => m_Scale = value; }
		public Vector3 localEulerAngles { get => m_Rotation.eulerAngles; set => m_Rotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_Parent is null ? m_Position : m_Parent.TransformPoint(m_Position);
			set => m_Position = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent is null ? m_Rotation : m_Parent.rotation * m_Rotation;
			set => m_Rotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		internal Vector3 lossyScale => m_Parent is null ? m_Scale : Vector3.Scale(m_Parent.lossyScale, m_Scale);

		internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			var d = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}

		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Transform parent { get => m_Parent; set => SetParent(value, true); }

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_Parent))
				return;
			var wp = position;
			var wr = rotation;
			var ws = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			m_Parent?.m_Children.Remove(this);
			m_Parent = parent;
			parent?.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				var ps = parent is null ? Vector3.one : parent.lossyScale;
				m_Scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (wasActive != m_GameObject.activeInHierarchy)
				Engine.Refresh(m_GameObject);
		}

		public Transform root
		{
			get
			{
				var t = this;
				while (!(t.m_Parent is null))
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];

		public void SetAsFirstSibling() => MoveTo(0);
		public void SetAsLastSibling() => MoveTo(-1);

		void MoveTo(int index)
		{
			// A root transform keeps its place here, while Unity moves it among the scene's root
			// objects.
			if (m_Parent is null)
				return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(index < 0 ? m_Parent.m_Children.Count : index, this);
		}

		// A direct child by name, or a path of child names "a/b".
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				t = t.m_Children.Find(c => c.m_GameObject.name == part);
				if (t is null)
					return null;
			}
			return t;
		}

		// AddComponent<RectTransform>() swaps the plain Transform for a RectTransform in place.
		internal RectTransform MakeRect()
		{
			if (this is RectTransform rt)
				return rt;
			var r = new RectTransform { m_GameObject = m_GameObject, m_Parent = m_Parent, m_Position = m_Position, m_Rotation = m_Rotation, m_Scale = m_Scale };
			if (!(m_Parent is null))
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = r;
			r.m_Children.AddRange(m_Children);
			foreach (var c in m_Children)
				c.m_Parent = r;
			m_Children.Clear();
			var comps = m_GameObject.m_Components;
			comps[comps.IndexOf(this)] = r;
			m_GameObject.m_Transform = r;
			m_Destroyed = true;
			return r;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		/// <summary>
		/// Read and written straight as local x and y, with no anchors or pivot, while Unity
		/// measures it from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get => new Vector2(m_Position.x, m_Position.y);
			set => m_Position = new Vector3(value.x, value.y, m_Position.z);
		}
	}
}
