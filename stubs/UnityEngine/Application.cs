// Stand-in for the engine's Application, Time, Debug, Handheld, Screen and SystemInfo: values come from StandIn's settings and frame loop.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum ThreadPriority { Normal = 2, High = 4 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return StandIn.platform; } }
		public static string dataPath { get { return StandIn.platform == RuntimePlatform.IPhonePlayer ? StandIn.iPhoneData() : StandIn.dataPath; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(StandIn.persistentDataPath); return StandIn.persistentDataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(StandIn.dataPath, "StreamingAssets"); } }
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get { return StandIn.machineLanguage(); } }
		/// <summary>
		/// A settable field that stays NotReachable until something assigns it, unlike Unity, where
		/// it is a read-only property that reports the device's network.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static int targetFrameRate = -1;

		/// <summary>The level is loaded at the end of the current frame.</summary>
		public static void LoadLevel(string name) { StandIn.requestLevel(name, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			StandIn.requestLevel(name, op);
			return op;
		}

		/// <summary>
		/// Only logs the address, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		/// <summary>
		/// Only raises StandIn's flag, unlike Unity, which shuts the running player down.
		/// </summary>
		public static void Quit() { StandIn.quitRequested = true; }

		public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot: " + filename); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone;
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		static float delta;
		internal static double fixedTime, levelLoadTime, unscaled, total;
		internal static bool inFixedStep;

		public static float time { get { return (float)total; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
		/// <summary>
		/// Grows only by the steps given to advance, without time scale, unlike Unity's wall-clock
		/// time since the player started.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
		public static float timeSinceLevelLoad { get { return (float)(total - levelLoadTime); } }

		internal static void advance(float dt) { unscaled += dt; delta = dt * timeScale; total += delta; }

		internal static void reset() { total = 0; delta = 0f; fixedTime = 0f; levelLoadTime = 0f; unscaled = 0f; timeScale = 1f; }
	}

	public static class Debug
	{
		public static bool isDebugBuild = false;
		/// <summary>Where log lines go; the start and the tests may point it elsewhere.</summary>
		public static Action<string> output = line => Console.Error.WriteLine(line);

		/// <summary>
		/// A null message logs an empty line here, where Unity logs the word Null.
		/// </summary>
		public static void Log(object message) { output(Convert.ToString(message)); }
		public static void LogWarning(object message) { output("Warning: " + message); }
		public static void LogError(object message) { output("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color)) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color)) { }
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool fullScreen;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static Resolution[] resolutions = new Resolution[] { new Resolution { width = 1024, height = 768}, new Resolution { width = 1280, height = 720}, new Resolution { width = 1920, height = 1080} };
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height}; } }

		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize = 4096;
		public static string deviceModel = "PC";
	}
}
