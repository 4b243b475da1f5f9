// Stand-in for Unity's UnityEngine.Object (null-on-destroy, Destroy, Instantiate, FindObject(s)OfType), ScriptableObject and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A destroyed object compares equal to null and tests false, as in Unity.
	/// </summary>
	public class Object
	{
		internal bool m_Destroyed, m_DestroyQueued;
		string m_Name;

		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool IsNull(Object o) => o is null || o.m_Destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

		internal Object ShallowCopy() => (Object)MemberwiseClone();

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var o in Engine.FindLive(typeof(T)))
				return (T)o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var o in Engine.FindLive(typeof(T)))
				list.Add((T)o);
			return list.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The header text is dropped, while Unity keeps it in a public header field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// min and max are dropped, while Unity keeps them as public fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
