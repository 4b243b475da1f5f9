// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke), plus Coroutine and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.m_Transform;
		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
		public void BroadcastMessage(string methodName) => m_GameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => m_GameObject.BroadcastMessage(methodName, parameter);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		// engine bookkeeping: Awake done, Start done, OnEnable delivered, waiting in a deferred Awake list
		internal bool m_Awoken, m_Started, m_EnabledNow, m_Queued;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (value)
					Engine.DoEnable(this);
				else
					Engine.DoDisable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => StartNamed(methodName, false, null);
		public Coroutine StartCoroutine(string methodName, object value) => StartNamed(methodName, true, value);

		Coroutine StartNamed(string methodName, bool hasArg, object arg)
		{
			if (!Engine.TryCall(this, methodName, hasArg, arg, out var result) || !(result is IEnumerator routine))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + this);
				return null;
			}
			return Engine.StartRoutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) => Engine.StopRoutines(this, c => c == routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopRoutines(this, c => c.m_Root == routine);
		public void StopCoroutine(string methodName) => Engine.StopRoutines(this, c => c.m_Name == methodName);
		public void StopAllCoroutines() => Engine.StopRoutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_Name;
		internal readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool m_Done;
		internal object m_Wait;      // what it waits on: null = frame, or a yield instruction / Coroutine / WWW
		internal int m_WaitFrame;
		internal double m_WaitTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string name)
		{
			m_Owner = owner;
			m_Root = root;
			m_Name = name;
			m_Stack.Push(root);
		}
	}

	/// <summary>
	/// Unlike Unity's, these yield instructions share no YieldInstruction or CustomYieldInstruction
	/// base, so WaitUntil and WaitWhile have no keepWaiting.
	/// </summary>
	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public sealed class WaitUntil
	{
		internal readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
	}

	public sealed class WaitWhile
	{
		internal readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
	}
}
