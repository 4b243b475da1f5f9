// Stand-in for the Unity player loop itself (not a Unity type): the host's entry points (scenes, frames, prefabs, input) and
// the machinery behind messages, coroutines, Invoke, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		public static bool logToConsole = true;   // false silences Debug.Log and LogWarning (LogError always goes to stderr)
		public static bool quitRequested;         // set by Application.Quit
		public static event Action onTweenUpdate; // once a frame, after coroutines and Invoke, before end-of-frame destruction

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static double s_Time;
		internal static float s_Delta = 0.02f;
		internal static int s_Frame;
		internal static int s_Width = 1080, s_Height = 1920;
		internal static float s_Dpi = 160;
		internal static string s_DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
		internal static readonly List<string> s_GuiPresses = new List<string>();

		static bool s_InFrame, s_InEndOfFrame;
		static int s_DeferDepth;
		static readonly List<Behaviour> s_PendingAwake = new List<Behaviour>(), s_PendingStart = new List<Behaviour>();
		static readonly List<Behaviour> s_Updaters = new List<Behaviour>(), s_GuiUsers = new List<Behaviour>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<Coroutine> s_Routines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, double due)> s_Invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
		static string s_PendingScene;
		static GameObject s_MouseTarget;

		// ---- host API ----

		// Drops every object (prefabs too) without messages, all coroutines, Invokes and input; time back to 0. Scenes stay registered.
		public static void Reset()
		{
			foreach (var g in s_Objects)
			{
				g.m_Destroyed = true;
				foreach (var c in g.m_Components)
					c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_PendingAwake.Clear();
			s_PendingStart.Clear();
			s_Updaters.Clear();
			s_GuiUsers.Clear();
			s_PendingDestroy.Clear();
			s_Routines.Clear();
			s_Invokes.Clear();
			s_GuiPresses.Clear();
			Camera.s_All.Clear();
			Animator.s_All.Clear();
			Input.Clear();
			s_PendingScene = null;
			s_MouseTarget = null;
			s_DeferDepth = 0;
			s_Time = 0;
			s_Frame = 0;
			s_Delta = 0.02f;
			quitRequested = false;
		}

		// SceneManager.LoadScene(name) destroys the scene objects and runs build; Awake/OnEnable
		// of what build creates wait until it returns.
		public static void RegisterScene(string name, Action build) => s_Scenes.Add((name, build));

		// Live scene objects, inactive ones included, prefabs excluded.
		public static IEnumerable<GameObject> AllObjects => s_Objects.FindAll(g => !g.m_Destroyed && !g.IsPrefab);

		// A prefab root: never in the scene, gets no messages, nor do its children (parent them before adding components, or
		// build inside a scene build); Instantiate gives a live scene copy.
		public static GameObject Prefab(string name) => new GameObject(name) { m_PrefabRoot = true };

		public static void SetDataPath(string folder) => s_DataPath = folder;

		// One touch (also the mouse, button 0) for the coming frame; Began/Moved become Stationary after it, Ended/Canceled end it.
		public static void SetTouch(TouchPhase phase, Vector2 screenPoint) => Input.Set(phase, screenPoint);

		// Input.GetKeyDown(key) is true during the next frame.
		public static void PressKey(KeyCode key) => Input.s_Keys.Add(key);

		// An event-system click on the active object of that name: Button.onClick (an interactable one is preferred) and
		// IPointerClickHandler.OnPointerClick. With no such object, GUILayout.Button(name) answers true in the next OnGUI pass.
		// True when an object took the click now.
		public static bool Tap(string name)
		{
			GameObject pick = null;
			foreach (var g in s_Objects)
			{
				if (g.m_Destroyed || g.name != name || !g.activeInHierarchy || g.IsPrefab)
					continue;
				var b = g.GetComponent<Button>();
				if (b != null && b.enabled && b.interactable)
				{
					pick = g;
					break;
				}
				if (pick == null && g.GetComponent<IPointerClickHandler>() != null)
					pick = g;
			}
			if (pick == null)
			{
				s_GuiPresses.Add(name);
				return false;
			}
			// Only onClick and OnPointerClick are delivered. Unity's event system also sends
			// pointer-down and pointer-up events on a click.
			var data = new PointerEventData(EventSystem.current);
			foreach (var c in pick.m_Components.ToArray())
			{
				if (c.m_Destroyed)
					continue;
				try
				{
					if (c is Button b && b.enabled && b.interactable)
						b.onClick.Invoke();
					else if (c is IPointerClickHandler h && (!(c is Behaviour cb) || cb.enabled))
						h.OnPointerClick(data);
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
			}
			return true;
		}

		public static void Run(float seconds)
		{
			double end = s_Time + seconds - 1e-6;
			while (s_Time < end)
				Step();
		}

		// One frame of 1/Application.targetFrameRate seconds (50 frames a second when unset).
		public static void Step()
		{
			s_InFrame = true;
			s_Frame++;
			// Unlike Unity, where deltaTime is measured from real time, every frame here advances
			// simulated time by exactly this fixed amount.
			s_Delta = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 50);
			s_Time += s_Delta;
			Input.BeginFrame();

			RunStarts();
			// Only Update and OnGUI are called. There is no FixedUpdate or LateUpdate pass, which
			// Unity also runs.
			foreach (var b in s_Updaters.ToArray())
				if (b.m_EnabledNow && b.m_Started)
					TryCall(b, "Update", false, null, out _);
			Animator.TickAll(s_Delta);
			MouseMessages();
			RunRoutines(false);
			RunInvokes();
			try
			{
				onTweenUpdate?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			// OnGUI is called once a frame here. Unity calls it once per GUI event, which can be
			// several times a frame.
			foreach (var b in s_GuiUsers.ToArray())
				if (b.m_EnabledNow && b.m_Started)
					TryCall(b, "OnGUI", false, null, out _);
			s_GuiPresses.Clear();
			s_InEndOfFrame = true;
			RunRoutines(true);
			s_InEndOfFrame = false;
			FlushDestroy();
			if (s_PendingScene != null)
			{
				var scene = s_PendingScene;
				s_PendingScene = null;
				DoLoad(scene);
			}
			Input.EndFrame();
			s_InFrame = false;
		}

		// ---- scenes ----

		internal static void LoadScene(string name)
		{
			// A load asked for outside a frame happens inside this call. During a frame it waits
			// until the frame's destruction is flushed. Unity finishes LoadScene only on the next
			// frame, never inside the call.
			if (s_InFrame)
				s_PendingScene = name;
			else
				DoLoad(name);
		}

		static void DoLoad(string name)
		{
			var scene = s_Scenes.Find(s => s.name == name);
			if (scene.build == null)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded");
				return;
			}
			foreach (var g in s_Objects.ToArray())
				if (!g.m_Destroyed && g.transform.m_Parent is null && !g.m_PrefabRoot)
					DestroyNow(g);
			Cleanup();
			s_DeferDepth++;
			try
			{
				scene.build();
			}
			finally
			{
				s_DeferDepth--;
			}
			FlushAwake();
		}

		// ---- messages ----

		sealed class Method
		{
			public MethodInfo info;
			public ParameterInfo[] parameters;
		}

		static readonly Dictionary<(Type, string), Method[]> s_Methods = new Dictionary<(Type, string), Method[]>();

		// Every method of that name on the type or its bases, public or private, the most derived first.
		static Method[] Methods(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out var found))
				return found;
			var list = new List<Method>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition)
						continue;
					var ps = mi.GetParameters();
					if (!list.Exists(m => SameParameters(m.parameters, ps)))
						list.Add(new Method { info = mi, parameters = ps });
				}
			}
			return s_Methods[(type, name)] = list.ToArray();
		}

		static bool SameParameters(ParameterInfo[] a, ParameterInfo[] b)
		{
			if (a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
				if (a[i].ParameterType != b[i].ParameterType)
					return false;
			return true;
		}

		internal static bool HasMethod(object target, string name) => Methods(target.GetType(), name).Length > 0;

		// Calls a method by name (a given argument goes to its first parameter; other parameters take their defaults).
		// Exceptions thrown by the method are logged, as the engine does. False when there is no such method.
		internal static bool TryCall(object target, string name, bool hasArg, object arg, out object result)
		{
			result = null;
			Method pick = null;
			foreach (var m in Methods(target.GetType(), name))
			{
				var ps = m.parameters;
				int first = hasArg && ps.Length > 0 ? 1 : 0;
				bool ok = true;
				for (int i = first; i < ps.Length; i++)
					ok &= ps[i].HasDefaultValue;
				if (ok && (pick == null || (hasArg && ps.Length > 0 && pick.parameters.Length == 0)))
					pick = m;
			}
			if (pick == null)
				return false;
			var args = new object[pick.parameters.Length];
			for (int i = 0; i < args.Length; i++)
				args[i] = i == 0 && hasArg ? arg : pick.parameters[i].DefaultValue;
			try
			{
				result = pick.info.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogError(e);
			}
			return true;
		}

		static void Send(Behaviour b, string name) => TryCall(b, name, false, null, out _);

		internal static void SendMessage(GameObject g, string name, bool hasArg, object arg)
		{
			if (g.m_Destroyed || !g.activeInHierarchy)
				return;
			foreach (var c in g.m_Components.ToArray())
				if (c is Behaviour)
					TryCall(c, name, hasArg, arg, out _);
		}

		// ---- lifecycle ----

		internal static void Added(Component c)
		{
			if (c is Behaviour b && c.m_GameObject.activeInHierarchy && !c.m_GameObject.IsPrefab)
				Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (s_DeferDepth > 0)
			{
				if (!b.m_Queued)
				{
					b.m_Queued = true;
					s_PendingAwake.Add(b);
				}
				return;
			}
			DoAwake(b);
			DoEnable(b);
		}

		static void DoAwake(Behaviour b)
		{
			if (b.m_Awoken || b.m_Destroyed || !b.m_GameObject.activeInHierarchy)
				return;
			b.m_Awoken = true;
			if (HasMethod(b, "Update"))
				s_Updaters.Add(b);
			if (HasMethod(b, "OnGUI"))
				s_GuiUsers.Add(b);
			s_PendingStart.Add(b);
			Send(b, "Awake");
		}

		internal static void DoEnable(Behaviour b)
		{
			if (b.m_EnabledNow || !b.m_Awoken || b.m_Destroyed || !b.enabled || !b.m_GameObject.activeInHierarchy)
				return;
			b.m_EnabledNow = true;
			Send(b, "OnEnable");
		}

		internal static void DoDisable(Behaviour b)
		{
			if (!b.m_EnabledNow)
				return;
			b.m_EnabledNow = false;
			Send(b, "OnDisable");
		}

		static void FlushAwake()
		{
			if (s_DeferDepth > 0)
				return;
			while (s_PendingAwake.Count > 0)
			{
				var list = s_PendingAwake.ToArray();
				s_PendingAwake.Clear();
				foreach (var b in list)
					b.m_Queued = false;
				foreach (var b in list)
					if (!b.m_GameObject.IsPrefab)
						DoAwake(b);
				foreach (var b in list)
					DoEnable(b);
			}
		}

		// After an object's active state changed: Awake/OnEnable what became active, OnDisable what did not stay.
		internal static void Refresh(GameObject root)
		{
			if (root.m_Destroyed || root.IsPrefab)
				return;
			foreach (var g in Subtree(root))
			{
				bool active = g.activeInHierarchy;
				foreach (var c in g.m_Components.ToArray())
				{
					if (!(c is Behaviour b))
						continue;
					if (active)
						Wake(b);
					else
					{
						DoDisable(b);
						if (b is MonoBehaviour mb)
							StopRoutines(mb, r => true);
					}
				}
			}
		}

		static void RunStarts()
		{
			bool ran = true;
			while (ran)
			{
				ran = false;
				var list = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				foreach (var b in list)
				{
					if (b.m_Destroyed || b.m_Started)
						continue;
					if (!b.m_EnabledNow)
					{
						s_PendingStart.Add(b);
						continue;
					}
					b.m_Started = true;
					ran = true;
					Send(b, "Start");
				}
			}
		}

		/// <summary>
		/// Only OnMouseDown and OnMouseUp are sent. Unity also sends OnMouseDrag, OnMouseEnter,
		/// OnMouseOver, OnMouseExit and OnMouseUpAsButton.
		/// </summary>
		static void MouseMessages()
		{
			if (Input.touchCount == 0)
				return;
			var phase = Input.s_Phase;
			if (phase == TouchPhase.Began)
			{
				s_MouseTarget = null;
				var cam = Camera.main;
				if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, float.PositiveInfinity))
				{
					s_MouseTarget = hit.transform.gameObject;
					SendMessage(s_MouseTarget, "OnMouseDown", false, null);
				}
			}
			else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
			{
				if (phase == TouchPhase.Ended && s_MouseTarget != null)
					SendMessage(s_MouseTarget, "OnMouseUp", false, null);
				s_MouseTarget = null;
			}
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null)
				return null;
			if (!owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine, name);
			s_Routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in s_Routines)
				if (c.m_Owner == (object)owner && match(c))
					c.m_Done = true;
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				var top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					c.m_Done = true;
					break;
				}
				if (c.m_Done)
					break;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
						c.m_Done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator child)
				{
					c.m_Stack.Push(child);
					continue;
				}
				c.m_Wait = y;
				c.m_WaitFrame = s_Frame + 1;
				if (y is WaitForSeconds ws)
					c.m_WaitTime = s_Time + ws.m_Seconds;
				else if (y is WaitForEndOfFrame)
					c.m_WaitFrame = s_InFrame && !s_InEndOfFrame ? s_Frame : s_Frame + 1;
				else if (y is WaitUntil || y is WaitWhile || y is Coroutine)
				{
					if (Ready(c))
						continue;
				}
				break;
			}
		}

		static bool Ready(Coroutine c)
		{
			try
			{
				switch (c.m_Wait)
				{
					case WaitForSeconds _: return s_Frame >= c.m_WaitFrame && s_Time >= c.m_WaitTime - 1e-6;
					case WaitUntil u: return u.m_Predicate();
					case WaitWhile w: return !w.m_Predicate();
					case Coroutine other: return other.m_Done;
					case WWW www: return s_Frame >= c.m_WaitFrame && www.isDone;
					default: return s_Frame >= c.m_WaitFrame;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				c.m_Done = true;
				return false;
			}
		}

		static void RunRoutines(bool endOfFrame)
		{
			int n = s_Routines.Count;
			for (int i = 0; i < n; i++)
			{
				var c = s_Routines[i];
				if (c.m_Done)
					continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy)
				{
					c.m_Done = true;
					continue;
				}
				if ((c.m_Wait is WaitForEndOfFrame) != endOfFrame)
					continue;
				if (Ready(c) && !c.m_Done)
					Advance(c);
			}
			s_Routines.RemoveAll(c => c.m_Done);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay) => s_Invokes.Add((owner, method, s_Time + delay));

		static void RunInvokes()
		{
			var due = s_Invokes.FindAll(v => s_Time >= v.due - 1e-6);
			s_Invokes.RemoveAll(v => s_Time >= v.due - 1e-6);
			foreach (var v in due)
				if (!v.owner.m_Destroyed && !TryCall(v.owner, v.method, false, null, out _))
					Debug.LogError("Trying to Invoke method: " + v.owner.GetType().Name + "." + v.method + " couldn't be called.");
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object o)
		{
			if (o is null || o.m_Destroyed || o.m_DestroyQueued)
				return;
			o.m_DestroyQueued = true;
			s_PendingDestroy.Add(o);
		}

		static void FlushDestroy()
		{
			while (s_PendingDestroy.Count > 0)
			{
				var list = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (var o in list)
					DestroyNow(o);
			}
			Cleanup();
		}

		static void Cleanup()
		{
			s_Objects.RemoveAll(g => g.m_Destroyed);
			s_Updaters.RemoveAll(b => b.m_Destroyed);
			s_GuiUsers.RemoveAll(b => b.m_Destroyed);
			s_PendingStart.RemoveAll(b => b.m_Destroyed);
			s_Invokes.RemoveAll(v => v.owner.m_Destroyed);
			foreach (var c in s_Routines)
				if (c.m_Owner.m_Destroyed)
					c.m_Done = true;
			Camera.s_All.RemoveAll(c => c.m_Destroyed);
			Animator.s_All.RemoveAll(a => a.m_Destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (o.m_Destroyed)
				return;
			if (o is GameObject go)
			{
				var all = Subtree(go);
				bool messages = !go.IsPrefab;
				if (messages)
				{
					foreach (var g in all)
						foreach (var c in g.m_Components.ToArray())
							if (c is Behaviour b)
								DoDisable(b);
					foreach (var g in all)
						foreach (var c in g.m_Components.ToArray())
							if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed)
								Send(b, "OnDestroy");
				}
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				foreach (var g in all)
				{
					g.m_Destroyed = true;
					foreach (var c in g.m_Components)
						c.m_Destroyed = true;
				}
			}
			else if (o is Component comp)
			{
				// Destroying a Transform is ignored without a message; Unity refuses it with an
				// error log.
				if (comp is Transform)
					return;
				if (comp is Behaviour b)
				{
					DoDisable(b);
					if (b.m_Awoken)
						Send(b, "OnDestroy");
				}
				comp.m_GameObject.m_Components.Remove(comp);
				comp.m_Destroyed = true;
			}
			else
				o.m_Destroyed = true;
		}

		// ---- queries ----

		internal static List<GameObject> Subtree(GameObject root)
		{
			var list = new List<GameObject>();
			void Walk(Transform t)
			{
				list.Add(t.m_GameObject);
				foreach (var c in t.m_Children)
					Walk(c);
			}
			Walk(root.m_Transform);
			return list;
		}

		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (var g in s_Objects.ToArray())
			{
				if (g.m_Destroyed || !g.activeInHierarchy || g.IsPrefab)
					continue;
				if (type.IsInstanceOfType(g))
					yield return g;
				foreach (var c in g.m_Components)
					if (type.IsInstanceOfType(c))
						yield return c;
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				var copy = original.ShallowCopy();
				copy.m_DestroyQueued = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var src = original as GameObject ?? ((Component)original).m_GameObject;
			var map = new Dictionary<Object, Object>();
			s_DeferDepth++;
			try
			{
				var root = CloneObject(src, null, map);
				root.name = src.name + "(Clone)";
				root.m_Transform.m_Position = position ?? src.m_Transform.position;
				root.m_Transform.m_Rotation = rotation ?? src.m_Transform.rotation;
				foreach (var pair in map)
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, pair.Value, typeof(Component), map, 0);
			}
			finally
			{
				s_DeferDepth--;
			}
			FlushAwake();
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { m_Active = src.m_Active };
			map[src] = g;
			var st = src.m_Transform;
			var t = st is RectTransform ? g.m_Transform.MakeRect() : g.m_Transform;
			if (t is RectTransform rt)
				rt.sizeDelta = ((RectTransform)st).sizeDelta;
			map[st] = t;
			t.m_Position = st.m_Position;
			t.m_Rotation = st.m_Rotation;
			t.m_Scale = st.m_Scale;
			if (!(parent is null))
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			foreach (var c in src.m_Components.ToArray())
			{
				if (c is Transform)
					continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = nc;
				g.Attach(nc);
			}
			foreach (var child in st.m_Children.ToArray())
				CloneObject(child.m_GameObject, t, map);
			return g;
		}

		static readonly object s_Skip = new object();

		// Copies the fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
		static void CopyFields(object src, object dst, Type stop, Dictionary<Object, Object> map, int depth)
		{
			for (var t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						continue;
					var v = CopyValue(f.GetValue(src), map, depth);
					if (v != s_Skip)
						f.SetValue(dst, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string)
				return v;
			if (depth > 8)
				return s_Skip;
			if (v is Array a && t.GetArrayRank() == 1)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					var e = CopyValue(a.GetValue(i), map, depth + 1);
					na.SetValue(e == s_Skip ? a.GetValue(i) : e, i);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)v)
				{
					var e = CopyValue(item, map, depth + 1);
					nl.Add(e == s_Skip ? item : e);
				}
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Engine).Assembly && !typeof(Delegate).IsAssignableFrom(t))
			{
				var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					n = Activator.CreateInstance(t, true);
				CopyFields(v, n, typeof(object), map, depth + 1);
				return n;
			}
			return s_Skip;
		}
	}
}
