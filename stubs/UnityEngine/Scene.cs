// Stand-in for the Unity engine: the player loop that runs one scene (Awake, Start, FixedUpdate, the
// physics step, Update, coroutines), messages, coroutines, Time, Input and Debug. Scene.Frame and
// Scene.Clear are the host's calls, for the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Scene
	{
		internal static readonly List<Transform> Roots = new List<Transform>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// Runs one frame: Start where due, FixedUpdate, the physics step, Update, then coroutines.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			var behaviours = Behaviours();
			foreach (var behaviour in behaviours.Where(x => !x._started && Live(x)))
			{
				behaviour._started = true;
				Call(behaviour, "Start", null);
			}

			foreach (var behaviour in behaviours.Where(x => x._started && Live(x)))
			{
				Call(behaviour, "FixedUpdate", null);
			}

			Physics2D.Step();
			foreach (var behaviour in behaviours.Where(x => x._started && Live(x)))
			{
				Call(behaviour, "Update", null);
			}

			foreach (var coroutine in Coroutines.ToArray())
			{
				coroutine.Tick();
			}

			Coroutines.RemoveAll(x => x.Done);
			Input.EndFrame();
		}

		/// <summary>
		/// Empties the scene and starts time, input, contacts and the sounds heard afresh.
		/// </summary>
		public static void Clear()
		{
			Roots.Clear();
			Coroutines.Clear();
			Physics2D.Clear();
			Time.frameCount = 0;
			Input.Clear();
			AudioSource.Started.Clear();
		}

		internal static IEnumerable<GameObject> All(bool activeOnly)
		{
			return Roots.ToArray().SelectMany(x => Tree(x.gameObject, activeOnly));
		}

		internal static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly)
		{
			if (activeOnly && !root._active)
			{
				yield break;
			}

			yield return root;
			foreach (var child in root.transform._children.ToArray())
			{
				foreach (var descendant in Tree(child.gameObject, activeOnly))
				{
					yield return descendant;
				}
			}
		}

		private static List<MonoBehaviour> Behaviours()
		{
			return All(true).SelectMany(x => x._components.OfType<MonoBehaviour>()).ToList();
		}

		private static bool Live(MonoBehaviour behaviour)
		{
			return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// After an object's active state or parent changed: wakes what became active, parents
		/// before children, or ends the coroutines of what became inactive.
		/// </summary>
		internal static void Changed(GameObject gameObject)
		{
			if (gameObject.activeInHierarchy)
			{
				foreach (var active in Tree(gameObject, true).ToList())
				{
					foreach (var component in active._components.ToArray())
					{
						Awake(component);
					}
				}
			}
			else
			{
				foreach (var coroutine in Coroutines.Where(x => !x.Owner.gameObject.activeInHierarchy))
				{
					coroutine.Done = true;
				}
			}
		}

		internal static void Awake(Component component)
		{
			var behaviour = component as MonoBehaviour;
			if (behaviour != null && !behaviour._awoken)
			{
				behaviour._awoken = true;
				Call(behaviour, "Awake", null);
			}
		}

		internal static void Send(GameObject gameObject, string methodName, object value)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			foreach (var behaviour in gameObject._components.OfType<MonoBehaviour>().ToArray())
			{
				Call(behaviour, methodName, value);
			}
		}

		internal static void Broadcast(GameObject gameObject, string methodName)
		{
			foreach (var active in Tree(gameObject, true).ToList())
			{
				Send(active, methodName, null);
			}
		}

		/// <summary>
		/// Calls a magic method found by name on the most derived class that declares it, private or
		/// not; an exception is logged, as Unity does, and the frame goes on.
		/// </summary>
		private static void Call(MonoBehaviour behaviour, string methodName, object value)
		{
			var type = behaviour.GetType();
			MethodInfo method;
			if (!_methods.TryGetValue(type.FullName + "." + methodName, out method))
			{
				for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(x => x.Name == methodName);
				}

				_methods[type.FullName + "." + methodName] = method;
			}

			if (method == null)
			{
				return;
			}

			try
			{
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	/// <summary>
	/// Runs at once to its first yield; then resumes a frame after a null, when the time of a
	/// WaitForSeconds has passed, or when a yielded Coroutine has ended.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal bool Done;
		private readonly IEnumerator _routine;
		private int _frame;
		private float _resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			_routine = routine;
			Scene.Coroutines.Add(this);
			Step();
		}

		internal void Tick()
		{
			if (Done)
			{
				return;
			}

			var wait = _routine.Current;
			var nested = wait as Coroutine;
			var ready = nested != null ? nested.Done
				: wait is WaitForSeconds ? Time.time + 1e-4f >= _resumeAt
				: Time.frameCount > _frame;
			if (ready)
			{
				Step();
			}
		}

		private void Step()
		{
			_frame = Time.frameCount;
			try
			{
				if (!_routine.MoveNext())
				{
					Done = true;
				}
			}
			catch (Exception e)
			{
				Done = true;
				Debug.LogError(e);
			}

			var seconds = _routine.Current as WaitForSeconds;
			if (seconds != null)
			{
				_resumeAt = Time.time + seconds.Seconds;
			}
		}
	}

	/// <summary>
	/// One frame is one fixed step of 0.02 seconds.
	/// </summary>
	public static class Time
	{
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float deltaTime { get { return fixedDeltaTime; } }
		public static float time { get { return frameCount * fixedDeltaTime; } }
	}

	/// <summary>
	/// The host sets axes, presses buttons and types characters; presses and typing last one frame.
	/// </summary>
	public static class Input
	{
		private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		private static readonly HashSet<string> _pressed = new HashSet<string>();

		public static string inputString { get; private set; } = string.Empty;

		public static float GetAxis(string axisName)
		{
			float value;
			return _axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return _pressed.Contains(buttonName);
		}

		public static void SetAxis(string axisName, float value)
		{
			_axes[axisName] = value;
		}

		public static void PressButton(string buttonName)
		{
			_pressed.Add(buttonName);
		}

		public static void Type(string text)
		{
			inputString += text;
		}

		internal static void EndFrame()
		{
			_pressed.Clear();
			inputString = string.Empty;
		}

		internal static void Clear()
		{
			EndFrame();
			_axes.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}
}
