// Stand-in for the Unity engine, not the engine itself: time, input, screen, resources, scene
// loading and the console that the game's scripts call, written from those calls.
using System;

namespace UnityEngine
{
	public enum KeyCode { A, D, S, W, Space, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1, Mouse2 }

	public static class Time
	{
		/// <summary>Every step is one fixed step of 0.02 s of game time.</summary>
		public static float deltaTime => World.StepTime;
		public static float fixedDeltaTime => World.StepTime;
		/// <summary>Kept; the steps stay 0.02 s of game time whatever it is.</summary>
		public static float timeScale { get; set; } = 1;
	}

	/// <summary>The keys, mouse and wheel that the host holds.</summary>
	public static class Input
	{
		public static Vector3 mousePosition => World.mouse;

		/// <summary>True in the step in which the key goes down.</summary>
		public static bool GetKeyDown(KeyCode key) => World.held.Contains(key) && !World.heldBefore.Contains(key);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
				case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
				case "Mouse ScrollWheel": return World.wheel;
				default: throw new ArgumentException("Input axis " + axisName + " is not set up");
			}
		}

		public static float GetAxis(string axisName) => GetAxisRaw(axisName);

		static float Axis(KeyCode key, KeyCode arrow) => World.held.Contains(key) || World.held.Contains(arrow) ? 1 : 0;
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	public static class Resources
	{
		/// <summary>What the host registered under that path, else null.</summary>
		public static Object Load(string path) => World.resources.TryGetValue(path, out Object asset) ? asset : null;
	}

	public static class Application
	{
		public static int loadedLevel => World.level;

		/// <summary>Destroys every object that DontDestroyOnLoad did not keep and builds that scene again.</summary>
		public static void LoadLevel(int index) => World.Load(index);
	}

	/// <summary>Logs go to standard error, so a host's own output stays readable; nothing is drawn.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	/// <summary>Nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
