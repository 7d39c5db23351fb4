// Stand-in for the Unity 4 engine: Behaviour and MonoBehaviour with Unity's lifecycle, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Builds Unity's script lifecycle on the component tree: Behaviour tracks its Awake, OnEnable
	/// and OnDisable state, and MonoBehaviour keeps the coroutines and invokes that Engine steps
	/// each frame.
	/// </summary>
	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken;
		internal bool started;
		internal bool isActiveAndEnabledValue;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (value) Activate(); else if (isActiveAndEnabledValue) { isActiveAndEnabledValue = false; OnBecameDisabled(); }
			}
		}

		public bool isActiveAndEnabled { get { return isActiveAndEnabledValue; } }

		internal override void ResetClone() { awoken = false; started = false; isActiveAndEnabledValue = false; }

		internal void Activate()
		{
			if (destroyed || !gameObject.activeInHierarchy) return;
			if (Engine.building) { Engine.Defer(this); return; }
			if (!awoken)
			{
				awoken = true;
				Engine.Call(this, "Awake");
			}
			if (_enabled && !isActiveAndEnabledValue && !destroyed && gameObject.activeInHierarchy)
			{
				isActiveAndEnabledValue = true;
				OnBecameEnabled();
			}
		}

		internal void Deactivate()
		{
			if (!isActiveAndEnabledValue) return;
			isActiveAndEnabledValue = false;
			OnBecameDisabled();
		}

		internal virtual void OnBecameEnabled() { Engine.Call(this, "OnEnable"); }
		internal virtual void OnBecameDisabled() { Engine.Call(this, "OnDisable"); }
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal string methodName;
		internal MonoBehaviour owner;
		internal object waitingFor;
		internal float resumeAt;
		internal int stepFrame = -1;
		internal bool done;
		internal bool endOfFrame;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal List<Engine.Invocation> invocations = new List<Engine.Invocation>();

		internal override void ResetClone()
		{
			base.ResetClone();
			// a clone starts with no running coroutines or invokes of its own
			coroutines = new List<Coroutine>();
			invocations = new List<Engine.Invocation>();
		}

		internal override void OnBecameDisabled()
		{
			base.OnBecameDisabled();
			// Unity stops the coroutines of a script whose object is deactivated.
			if (!gameObject.activeInHierarchy) StopAllCoroutines();
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return StartCoroutineNamed(routine, methodName);
		}

		Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
		{
			var co = new Coroutine { routine = routine, methodName = methodName, owner = this };
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); co.done = true; return co; }
			coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.methodName == methodName) { co.done = true; coroutines.Remove(co); }
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.routine == routine) { co.done = true; coroutines.Remove(co); }
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// If no method has this name, Engine.Call returns null when the time comes and nothing
			// is logged, unlike Unity, which logs that the invoked method couldn't be called.
			invocations.Add(new Engine.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
		}


	}
}
