using UnityEngine;

public class AppEventHandler {

	// True on the devices, where the store, ads and game services are used.
	public static bool isiOSorAndroid {
		get {
			return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		}
	}
}
