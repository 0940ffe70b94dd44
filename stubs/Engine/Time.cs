// Stand-in of the Unity engine: simulated Time and the coroutine yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		static double elapsed;

		// FixedUpdate runs once per frame, so both steps are the frame's.
		public static float time { get { return (float)elapsed; } }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Unity's fixedDeltaTime is its own set step, not the frame's.
		/// </summary>
		public static float fixedDeltaTime { get { return deltaTime; } }
		/// <summary>
		/// This is simulated time, unlike Unity's wall-clock time.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)elapsed; } }
		internal static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step;
			elapsed += step;
		}

		internal static void Reset()
		{
			elapsed = 0;
			deltaTime = 0f;
			frameCount = 0;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal int Frame;
		internal float YieldTime;
		internal bool Done;
	}

	// Scene loads here finish at once.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}
}
