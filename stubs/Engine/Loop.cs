// Stand-in for the Unity engine's player loop: the frame a host drives (StandIn), Time, coroutines, Invoke,
// deferred Destroy, and Debug logging. Time is simulated: each frame adds StandIn.FrameTime seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// What the host and the tests call: the engine's own side of the game loop.
	public static class StandIn
	{
		internal struct PendingInvoke
		{
			internal MonoBehaviour m_owner;
			internal string m_strMethod;
			internal float m_fTime;
		}

		internal struct PendingDestroy
		{
			internal Object m_obj;
			internal float m_fTime;
		}

		public static float FrameTime = 1f / 30f;
		public static bool QuitRequested;
		public static string PersistentDataPath;
		public static string GameServerUrl;
		public static Func<FieldInfo, int> PlaceholderArrayLength = a_field => 4;
		// Whether a component field's placeholder is a prefab (another asset) or a live child of its owner (part of its tree).
		public static Func<Type, bool> PlaceholderIsPrefab = a_type => true;
		public static System.IO.TextWriter Log = Console.Out;
		// Keys that Input.GetKeyDown reports during the next frame.
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

		internal static readonly List<GameObject> s_ltObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_ltStartPending = new List<MonoBehaviour>();
		internal static readonly List<PendingInvoke> s_ltInvokes = new List<PendingInvoke>();
		internal static readonly List<PendingDestroy> s_ltDestroys = new List<PendingDestroy>();
		internal static int s_nFrame;
		internal static bool s_bInFrame;
		internal static bool s_bEndOfFrame;

		// Frames run since the last Reset (as Time.frameCount).
		public static int frameCount { get { return s_nFrame; } }

		// A GameObject that is a prefab: not in the scene; its components are not awakened until instantiated.
		public static GameObject NewPrefab(string a_strName)
		{
			GameObject go = new GameObject(a_strName);
			go.m_bPrefab = true;
			return go;
		}

		public static void Quit() { QuitRequested = true; }

		public static void RunFrames(int a_nCount)
		{
			for (int i = 0; i < a_nCount; i++)
				Frame();
		}

		public static bool RunUntil(Func<bool> a_cond, int a_nMaxFrames)
		{
			for (int i = 0; i < a_nMaxFrames && !a_cond(); i++)
				Frame();
			return a_cond();
		}

		// One frame: Starts due, Update, coroutines, Invokes, LateUpdate, end-of-frame coroutines, destroys.
		public static void Frame()
		{
			s_nFrame++;
			Time.Advance(FrameTime);
			s_bInFrame = true;
			try
			{
				RunStarts();
				// Update and LateUpdate are the only per-frame messages sent; FixedUpdate, OnGUI
				// and the others are never called here, unlike Unity.
				CallAll("Update");
				WWW.WaitInFlight(FrameTime);
				Coroutines.Run(false);
				RunInvokes();
				CallAll("LateUpdate");
				s_bEndOfFrame = true;
				Coroutines.Run(true);
				s_bEndOfFrame = false;
				RunDestroys();
				PlayerPrefs.Flush();
			}
			finally
			{
				s_bInFrame = false;
				s_bEndOfFrame = false;
				KeysDown.Clear();
			}
		}

		// Destroys every object and clears coroutines, invokes, PlayerPrefs cache and time (for tests).
		public static void Reset()
		{
			foreach (GameObject go in s_ltObjects.ToArray())
			{
				if (go.m_transform.m_parent == null)
					Lifecycle.DestroyNow(go);
			}
			s_ltObjects.Clear();
			s_ltStartPending.Clear();
			s_ltInvokes.Clear();
			s_ltDestroys.Clear();
			Coroutines.s_lt.Clear();
			PlayerPrefs.ClearCache();
			Time.Reset();
			s_nFrame = 0;
			QuitRequested = false;
			KeysDown.Clear();
			// The ad SDKs start fresh too, as in a new process.
			Advertisements.Advertisement.isInitialized = false;
			GoogleMobileAds.Api.RewardBasedVideoAd.s_instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
		}

		internal static void ScheduleDestroy(Object a_obj, float a_fDelay)
		{
			if (a_obj == null)
				return;
			s_ltDestroys.Add(new PendingDestroy { m_obj = a_obj, m_fTime = Time.time + a_fDelay });
		}

		static void RunStarts()
		{
			for (int nPass = 0; nPass < 100 && s_ltStartPending.Count > 0; nPass++)
			{
				bool bProgress = false;
				foreach (MonoBehaviour mb in s_ltStartPending.ToArray())
				{
					if (mb.m_bDestroyed || mb.m_bStarted)
					{
						s_ltStartPending.Remove(mb);
						continue;
					}
					if (!mb.m_bEnableCalled)
						continue;
					s_ltStartPending.Remove(mb);
					mb.m_bStarted = true;
					bProgress = true;
					Messages.Call(mb, "Start");
				}
				if (!bProgress)
					break;
			}
		}

		static bool IsRunning(MonoBehaviour a_mb)
		{
			return !a_mb.m_bDestroyed && a_mb.m_bStarted && a_mb.m_bEnabled && a_mb.m_bEnableCalled;
		}

		static void CallAll(string a_strMessage)
		{
			List<MonoBehaviour> lt = new List<MonoBehaviour>();
			foreach (GameObject go in s_ltObjects)
			{
				if (!go.activeInHierarchy || !go.isLive)
					continue;
				foreach (Component comp in go.m_ltComponents)
				{
					MonoBehaviour mb = comp as MonoBehaviour;
					if (mb != null && IsRunning(mb) && Messages.Has(mb, a_strMessage))
						lt.Add(mb);
				}
			}
			foreach (MonoBehaviour mb in lt)
			{
				if (IsRunning(mb))
					Messages.Call(mb, a_strMessage);
			}
		}

		static void RunInvokes()
		{
			List<PendingInvoke> ltDue = s_ltInvokes.FindAll(inv => inv.m_fTime <= Time.time);
			s_ltInvokes.RemoveAll(inv => inv.m_fTime <= Time.time);
			foreach (PendingInvoke inv in ltDue)
			{
				if (inv.m_owner.m_bDestroyed)
					continue;
				MethodInfo method = Messages.FindMethod(inv.m_owner.GetType(), inv.m_strMethod, 0);
				if (method == null)
					Debug.LogError("Trying to Invoke method: " + inv.m_owner.GetType().Name + "." + inv.m_strMethod + " couldn't be called.");
				else
					Messages.Invoke(method, inv.m_owner, null);
			}
		}

		static void RunDestroys()
		{
			for (int nPass = 0; nPass < 10; nPass++)
			{
				List<PendingDestroy> ltDue = s_ltDestroys.FindAll(des => des.m_fTime <= Time.time);
				if (ltDue.Count == 0)
					break;
				s_ltDestroys.RemoveAll(des => des.m_fTime <= Time.time);
				foreach (PendingDestroy des in ltDue)
					Lifecycle.DestroyNow(des.m_obj);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get { return StandIn.s_nFrame; } }

		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float a_fSeconds)
		{
			// deltaTime is always FrameTime times timeScale, a fixed step (1/30 s at scale 1 by
			// default), unlike Unity, where it follows the real length of each frame.
			deltaTime = a_fSeconds * timeScale;
			time += deltaTime;
			// realtimeSinceStartup grows by the simulated frame time rather than by wall-clock
			// time as in Unity, so it ignores timeScale but stays in step with the frames run.
			realtimeSinceStartup += a_fSeconds;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = time = realtimeSinceStartup = 0f;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float a_fSeconds) { m_fSeconds = a_fSeconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_strMethod;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_bDone;
		internal object m_wait;
		internal int m_nWaitFrame;
		internal float m_fWaitUntil;
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_lt = new List<Coroutine>();

		// Runs the routine at once up to its first yield, as Unity does.
		internal static Coroutine Start(MonoBehaviour a_owner, IEnumerator a_routine)
		{
			if (a_routine == null)
				return null;
			if (a_owner.m_bDestroyed || !a_owner.m_gameObject.isLive || !a_owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + a_owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = a_owner };
			co.m_stack.Push(a_routine);
			s_lt.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine a_co)
		{
			while (!a_co.m_bDone)
			{
				IEnumerator top = a_co.m_stack.Peek();
				bool bMoved;
				try
				{
					bMoved = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					a_co.m_bDone = true;
					return;
				}
				if (!bMoved)
				{
					a_co.m_stack.Pop();
					if (a_co.m_stack.Count > 0)
						continue;
					a_co.m_bDone = true;
					// A routine waiting on this one goes on at once, as in Unity.
					foreach (Coroutine co in s_lt.ToArray())
					{
						if (!co.m_bDone && co.m_wait == (object)a_co)
							Step(co);
					}
					return;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					a_co.m_stack.Push((IEnumerator)current);
					continue;
				}
				a_co.m_wait = current;
				a_co.m_nWaitFrame = StandIn.s_nFrame;
				if (current is WaitForSeconds)
					a_co.m_fWaitUntil = Time.time + ((WaitForSeconds)current).m_fSeconds;
				else if (current is WaitForEndOfFrame && (!StandIn.s_bInFrame || StandIn.s_bEndOfFrame))
					a_co.m_nWaitFrame = StandIn.s_nFrame + 1;
				return;
			}
		}

		static bool IsReady(Coroutine a_co, bool a_bEndOfFrame)
		{
			object wait = a_co.m_wait;
			if (wait is WaitForEndOfFrame)
				return a_bEndOfFrame && StandIn.s_nFrame >= a_co.m_nWaitFrame;
			if (a_bEndOfFrame || StandIn.s_nFrame <= a_co.m_nWaitFrame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= a_co.m_fWaitUntil;
			if (wait is WWW)
				return ((WWW)wait).isDone;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_bDone;
			return true;
		}

		internal static void Run(bool a_bEndOfFrame)
		{
			foreach (Coroutine co in s_lt.ToArray())
			{
				if (co.m_bDone || co.m_owner.m_bDestroyed)
				{
					s_lt.Remove(co);
					continue;
				}
				if (IsReady(co, a_bEndOfFrame))
					Step(co);
				if (co.m_bDone)
					s_lt.Remove(co);
			}
		}

		// Without a name every routine of the owner stops; with one, those started by that name.
		internal static void StopAll(MonoBehaviour a_owner, string a_strMethod = null)
		{
			foreach (Coroutine co in s_lt.ToArray())
			{
				if (co.m_owner == (object)a_owner && (a_strMethod == null || co.m_strMethod == a_strMethod))
				{
					co.m_bDone = true;
					s_lt.Remove(co);
				}
			}
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Lines go to StandIn.Log with a level prefix instead of Unity's console, and a null
		/// StandIn.Log drops them; the lock keeps concurrent callers from interleaving within a
		/// line.
		/// </summary>
		static void Write(string a_strLevel, object a_message)
		{
			System.IO.TextWriter writer = StandIn.Log;
			if (writer == null)
				return;
			lock (writer)
				writer.WriteLine(a_strLevel + (a_message == null ? "Null" : a_message.ToString()));
		}

		public static void Log(object a_message) { Write("", a_message); }
		internal static void LogError(object a_message) { Write("Error: ", a_message); }
		internal static void LogException(Exception a_ex) { Write("Exception: ", a_ex); }
	}
}
