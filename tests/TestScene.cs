using UnityEngine;
using Xunit;

// Static singletons (NotificationCenter, GameDataSingleton, GameManager.Instance) make the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Builds a scene with the example's own scene code, on fresh saved data, as the program starts it.
public static class TestScene {

	public static GameObject Start(string scene, int tutorial = 0, System.Action<GameDataSingleton> savedData = null){
		Host.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Tutorial", tutorial);
		if(savedData != null) savedData(GameDataSingleton.GetInstance);
		UnityEngine.Random.InitState(1);
		GameObject root = Program.Build(scene);
		root.SetActive(true);
		return root;
	}

	public static void Frames(int count){
		for(int i = 0; i < count; i++) Host.Frame();
	}

	/// Runs frames until the condition holds after one; false when it never did within maxFrames.
	public static bool RunUntil(System.Func<bool> condition, int maxFrames){
		for(int i = 0; i < maxFrames; i++){
			Host.Frame();
			if(condition()) return true;
		}
		return false;
	}

	public static T Get<T>(string objectName){
		return Commands.Find(objectName).GetComponent<T>();
	}

	public static bool Active(string objectName){
		return Host.SceneObjects().Exists(go => go.name == objectName && go.activeInHierarchy);
	}

	public static int Count(string objectName){
		return Host.SceneObjects().FindAll(go => go.name == objectName).Count;
	}

	/// What the call prints.
	public static string Output(System.Action call){
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter text = new System.IO.StringWriter();
		System.Console.SetOut(text);
		try {
			call();
		} finally {
			System.Console.SetOut(console);
		}
		return text.ToString().Trim();
	}

	/// A private serialized field, as the inspector shows it.
	public static T Field<T>(object target, string name){
		return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
	}
}
