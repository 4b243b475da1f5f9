// Stand-in for Unity's UnityEngine.Animator: keeps its parameters and the state last played; host-added animation events fire by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		[Serializable]
		class AnimationEvent
		{
			public string state;
			public float time;
			public string function;
		}

		internal static readonly List<Animator> s_All = new List<Animator>();
		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		[SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();
		string m_State;
		float m_StateTime;
		bool m_Fresh;

		public Animator() { s_All.Add(this); }

		public float speed { get; set; } = 1;

		// Host side: when `state` has played `time` seconds, SendMessage(function) on this GameObject (an animation event).
		public void AddEvent(string state, float time, string function) => m_Events.Add(new AnimationEvent { state = state, time = time, function = function });

		public void SetBool(string name, bool value) => m_Parameters[name] = value;
		public void SetInteger(string name, int value) => m_Parameters[name] = value;
		public int GetInteger(string name) => m_Parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

		/// <summary>
		/// Layer and normalizedTime are ignored, so the state always starts at zero. Unity starts
		/// it at the given normalized time.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) => Enter(stateName);
		/// <summary>
		/// Enters the state at once with no blend, unlike Unity's timed cross-fade.
		/// </summary>
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Enter(stateName);

		void Enter(string state)
		{
			m_State = state;
			m_StateTime = 0;
			m_Fresh = true;
		}

		internal static void TickAll(float delta)
		{
			foreach (var a in s_All.ToArray())
			{
				if (a.m_Destroyed || a.m_State == null || !a.m_EnabledNow || a.speed == 0)
					continue;
				float before = a.m_Fresh ? -1 : a.m_StateTime;
				a.m_Fresh = false;
				a.m_StateTime += delta * a.speed;
				var state = a.m_State;
				foreach (var e in a.m_Events.ToArray())
					if (e.state == state && before < e.time && e.time <= a.m_StateTime && a.m_State == state)
						a.SendMessage(e.function);
			}
		}
	}
}
