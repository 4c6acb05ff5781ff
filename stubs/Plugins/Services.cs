// Stand-in for the analytics plug-in (FAnalytics: MonoSingleton<T>, Flurry), which prints each event, and
// for the Parse SDK, whose namespaces the game imports without calling anything.
using UnityEngine;

namespace FAnalytics {

	public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
		public static T Instance {
			get {
				T found = FindObjectOfType<T>();
				if(found == null) found = new GameObject(typeof(T).Name).AddComponent<T>();
				return found;
			}
		}
	}

	public class Flurry : MonoSingleton<Flurry> {
		public void LogEvent(string eventName){ Debug.Log("Flurry.LogEvent " + eventName); }
	}
}

namespace Parse { }

namespace Parse.Unity { }
