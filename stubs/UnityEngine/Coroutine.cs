// Stand-in for the Unity engine (UnityEngine): what a coroutine yields — Coroutine, WaitForSeconds, WaitForEndOfFrame,
// AsyncOperation. Engine runs them. Not the real engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string name;            // the method name when started by name
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal bool done;
		internal object wait;                     // what it yielded last
		internal double resumeAt;
		internal int frame;                       // frame of its last yield

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			this.owner = owner;
			this.routine = routine;
			this.name = name;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Scene loads are done at once here, so it is always done.
	public class AsyncOperation : YieldInstruction
	{
	}
}
