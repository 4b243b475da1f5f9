// Stand-in for the MBS plug-in's mbsStateMachine<T>: an enum state with an optional action per state.
using System;
using System.Collections.Generic;

namespace MBS
{
	public class mbsStateMachine<T> where T : struct, Enum
	{
		readonly Dictionary<T, Action> actions = new Dictionary<T, Action>();

		// A new machine is in the enum's value-0 state.
		public T CurrentState { get; private set; }

		public void AddState(T state, Action action = null)
		{
			actions[state] = action;
		}

		public void SetState(T state)
		{
			CurrentState = state;
		}

		public bool CompareState(T state)
		{
			return EqualityComparer<T>.Default.Equals(CurrentState, state);
		}

		public void PerformAction()
		{
			Action action;
			if (actions.TryGetValue(CurrentState, out action) && action != null)
				action();
		}
	}
}
