// Stand-in for the Unity engine's runtime services (UnityEngine.Time, Input, KeyCode, Screen, Application,
// Debug, PlayerPrefs, Resources) and the inspector attributes. Time and input are set by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	/// A fixed frame of 1/60 s times timeScale.
	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }

		static Time(){ Reset(); }

		internal static void Reset(){
			timeScale = 1f;
			deltaTime = 1f / 60f;
			time = 0f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
		}

		internal static void Advance(){
			frameCount++;
			deltaTime = timeScale / 60f;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
	}

	public enum KeyCode { A, Escape, Space }

	/// Touches, the mouse and keys as the host sets them; presses last one frame.
	public static class Input {
		static bool mouseDown;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		/// Host-facing: the number of fingers on the screen from now on.
		public static int touchCount { get; set; }
		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown(int button){ return button == 0 && mouseDown; }
		public static bool GetKeyDown(KeyCode key){ return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key){ return keysUp.Contains(key); }

		/// Host-facing: mouse button 0 pressed at the screen point during the next frame.
		public static void Tap(float x, float y){
			mousePosition = new Vector3(x, y, 0f);
			mouseDown = true;
		}

		/// Host-facing: the key is down during the next frame and up during the one after.
		public static void PressKey(KeyCode key){ keysDown.Add(key); }

		internal static void EndFrame(){
			mouseDown = false;
			keysUp.Clear();
			keysUp.UnionWith(keysDown);
			keysDown.Clear();
		}

		internal static void Reset(){
			EndFrame();
			keysUp.Clear();
			touchCount = 0;
		}
	}

	public static class Screen {
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public enum RuntimePlatform { IPhonePlayer, Android }

	public static class Application {
		/// The game's target, so the store paths stay in force.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void Quit(){
			Debug.Log("Application.Quit");
			Host.Running = false;
		}
	}

	public static class Debug {
		public static void Log(object message){ Console.WriteLine(message); }
		public static void LogWarning(object message){ Console.WriteLine("Warning: " + message); }
	}

	/// Values kept in memory; Save writes them to PlayerPrefs.txt in the working directory, read back on the next run.
	public static class PlayerPrefs {
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if(values == null){
					values = new Dictionary<string, string>();
					if(File.Exists(FileName)){
						foreach(string line in File.ReadAllLines(FileName)){
							int tab = line.IndexOf('\t');
							if(tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0){
			string v;
			return Values.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f){
			string v;
			return Values.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key, string defaultValue = ""){
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetInt(string key, int value){ Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value){ Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value){ Values[key] = value; }
		public static void DeleteAll(){ Values.Clear(); }

		public static void Save(){
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
			lines.Sort(StringComparer.Ordinal);
			File.WriteAllLines(FileName, lines);
		}
	}

	/// There are no assets here.
	public static class Resources {
		public static Object Load(string path){ return null; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class HeaderAttribute : Attribute {
		public HeaderAttribute(string header){ }
	}

	public sealed class SpaceAttribute : Attribute {
		public SpaceAttribute(){ }
		public SpaceAttribute(float height){ }
	}

	public sealed class TooltipAttribute : Attribute {
		public TooltipAttribute(string tooltip){ }
	}

	public sealed class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max){ }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent){ }
	}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName){ }
	}

	public sealed class CreateAssetMenuAttribute : Attribute {
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
}
