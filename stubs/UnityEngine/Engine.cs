// Stand-in for the Unity 4 engine: the frame driver that the Player and the tests call.
// It keeps the scene's root objects, runs Start/Update/LateUpdate/OnGUI, coroutines, Invoke,
// end-of-frame destruction and scene loading, one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		internal class Invocation { public string method; public float at; public float repeat; }

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Behaviour> deferred = new List<Behaviour>();
		internal static bool building;
		static string pendingScene;
		static AsyncOperation pendingOperation;

		/// <summary>Builds the named scene: the roots, the scripts on them and their Inspector fields. The Player registers it.</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		internal static void Defer(Behaviour b) { if (!deferred.Contains(b)) deferred.Add(b); }

		internal static void Register(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
		internal static void Unregister(GameObject go) { roots.Remove(go); }
		internal static bool IsRegistered(GameObject go) { return roots.Contains(go); }

		/// <summary>Every object in the scene, depth first, roots in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			var stack = new Stack<GameObject>();
			foreach (GameObject root in roots.ToArray().Reverse()) stack.Push(root);
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				if (go.destroyed) continue;
				yield return go;
				for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
			}
		}

		/// <summary>The active object at a path of names from a root ("Root/Child/Leaf"), without making any; null if there is none.</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject root in roots.ToArray())
			{
				if (root.destroyed || root.name != parts[0] || !root.activeInHierarchy) continue;
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.children.FirstOrDefault(c => !c.destroyed && c.name == parts[i] && c.gameObject.activeInHierarchy);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>Clears the scene, time, input and saved prefs: a fresh start for a test.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			roots.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			pendingScene = null;
			pendingOperation = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Application.loadedLevelName = "";
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			methodCache[(type, name)] = m;
			return m;
		}

		/// <summary>Calls the message method if the script has one; returns what it returns.</summary>
		internal static object Call(Behaviour b, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return null;
			try
			{
				// An exception thrown by a script here propagates out of the frame and stops it,
				// unlike Unity, which logs the exception and goes on calling the other scripts.
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { withArg ? arg : null });
			}
			catch (TargetInvocationException e)
			{
				throw new Exception(b.GetType().Name + "." + name + ": " + e.InnerException.Message, e.InnerException);
			}
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in AllObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			return list;
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.isActiveAndEnabledValue; }

		/// <summary>Runs one frame: deltaTime = 1/60 s x Time.timeScale.</summary>
		public static void RunFrame()
		{
			Time.Advance(FrameTime);
			List<MonoBehaviour> behaviours = ActiveBehaviours();
			foreach (MonoBehaviour mb in behaviours)
				if (Live(mb) && !mb.started)
				{
					mb.started = true;
					// A Start that returns IEnumerator runs as a coroutine, as in Unity.
					if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
				}
			foreach (MonoBehaviour mb in behaviours)
				if (Live(mb) && mb.started) Call(mb, "Update");
			foreach (MonoBehaviour mb in ActiveBehaviours())
				ResumeCoroutines(mb, false);
			foreach (MonoBehaviour mb in ActiveBehaviours())
				RunInvokes(mb);
			foreach (MonoBehaviour mb in behaviours)
				if (Live(mb) && mb.started) Call(mb, "LateUpdate");
			// OnGUI is called once per frame in this stub, unlike Unity, which calls it once for
			// each GUI event, so at least twice (layout and repaint) in a frame with no input.
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (Live(mb)) Call(mb, "OnGUI");
			GUI.EndFrame();
			foreach (MonoBehaviour mb in ActiveBehaviours())
				ResumeCoroutines(mb, true);
			RunDestroyQueue();
			Input.EndFrame();
			if (pendingScene != null) LoadPending();
		}

		/// <summary>Runs frames for the given seconds of frame time (60 frames a second).</summary>
		public static void RunSeconds(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) RunFrame();
		}

		/// <summary>Sends OnApplicationPause to every active script, as the host does when the app goes to the background.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours()) Call(mb, "OnApplicationPause", paused, true);
		}

		static void RunInvokes(MonoBehaviour mb)
		{
			foreach (Invocation inv in mb.invocations.ToArray())
			{
				if (!Live(mb) || inv.at > Time.time || !mb.invocations.Contains(inv)) continue;
				if (inv.repeat > 0f) inv.at += inv.repeat; else mb.invocations.Remove(inv);
				Call(mb, inv.method);
			}
		}

		static void ResumeCoroutines(MonoBehaviour mb, bool endOfFrame)
		{
			foreach (Coroutine co in mb.coroutines.ToArray())
			{
				if (co.done || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				if (co.endOfFrame != endOfFrame) continue;
				if (!endOfFrame && co.stepFrame == Time.frameCount) continue;
				if (co.waitingFor != null)
				{
					if (!IsDone(co.waitingFor)) continue;
				}
				else if (co.resumeAt > Time.time) continue;
				Step(co);
			}
		}

		static bool IsDone(object o)
		{
			if (o is Coroutine c) return c.done;
			if (o is AsyncOperation a) return a.isDone;
			if (o is WWW w) return w.isDone;
			return true;
		}

		internal static void Step(Coroutine co)
		{
			co.stepFrame = Time.frameCount;
			co.waitingFor = null;
			co.endOfFrame = false;
			co.resumeAt = 0f;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				co.done = true;
				co.owner.coroutines.Remove(co);
				throw new Exception(co.owner.GetType().Name + " coroutine: " + e.Message, e);
			}
			if (!more || co.done) { co.done = true; co.owner.coroutines.Remove(co); return; }
			object y = co.routine.Current;
			// A yielded WaitForFixedUpdate matches none of these cases, so the coroutine resumes
			// on the next frame like a plain yield; Unity resumes it after the next FixedUpdate
			// instead, and this stub runs no physics step.
			if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
			else if (y is WaitForEndOfFrame) co.endOfFrame = true;
			else if (y is Coroutine || y is AsyncOperation || y is WWW) co.waitingFor = y;
			else if (y is IEnumerator nested) co.waitingFor = co.owner.StartCoroutine(nested);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroyQueue()
		{
			foreach (var pair in destroyQueue.ToArray())
			{
				if (pair.Value > Time.time) continue;
				destroyQueue.Remove(pair);
				DestroyNow(pair.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) go.DeactivateTree();
				DestroyTree(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b) b.Deactivate();
				if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); Call(mb, "OnDestroy"); }
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.awoken) Call(mb, "OnDestroy"); }
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			pendingScene = name;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		/// <summary>Loads the requested scene now: every root not kept by DontDestroyOnLoad goes, then the builder makes the scene.</summary>
		public static void LoadPending()
		{
			string name = pendingScene;
			AsyncOperation op = pendingOperation;
			pendingScene = null;
			pendingOperation = null;
			if (name == null) return;
			foreach (GameObject root in roots.ToArray())
				if (!root.keepOnLoad) DestroyNow(root);
			Application.loadedLevelName = name;
			Debug.Log("Scene loaded: " + name);
			building = true;
			try { SceneBuilder?.Invoke(name); }
			finally { building = false; }
			foreach (Behaviour b in deferred.ToArray()) b.Activate();
			deferred.Clear();
			op.isDone = true;
		}
	}
}
