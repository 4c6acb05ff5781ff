using UnityEngine;
using Xunit;

// Static singletons (NotificationCenter, GameDataSingleton, GameManager.Instance) make the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Builds a scene with the example's own scene code, on fresh saved data, as the program starts it.
public static class TestScene {

	public static GameObject Start(string scene, int tutorial = 0){
		Host.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Tutorial", tutorial);
		UnityEngine.Random.InitState(1);
		GameObject root = Program.Build(scene);
		root.SetActive(true);
		return root;
	}

	public static void Frames(int count){
		for(int i = 0; i < count; i++) Host.Frame();
	}

	public static T Get<T>(string objectName){
		return Commands.Find(objectName).GetComponent<T>();
	}
}
