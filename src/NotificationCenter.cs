/*
 * Carries typed messages between objects. A sender posts a Notification, or an IntNotification
 * with one int such as ViewManager's view index, to the shared defaultCenter. The center calls the
 * delegates registered for that type.
 */
using System.Collections.Generic;

public delegate void OnNotificationDelegate(Notification note);

public enum NotificationTypes {
	onstartgame,
	onplayerdie,
	onviewchanged,
	oncharacterselected,
	onscoreloaded,
	onplayshake,
	ongrantfreecoins,
	oncontinueforfreetrue
}

public class Notification {

	public NotificationTypes type;

	public Notification(NotificationTypes type){
		this.type = type;
	}
}

public class IntNotification : Notification {

	public int varInt;

	public IntNotification(NotificationTypes type, int varInt) : base(type){
		this.varInt = varInt;
	}
}

/// <summary>
/// Sends each posted notification to the listeners of its type, in the order they were added. A listener
/// whose object was destroyed is dropped.
/// </summary>
public class NotificationCenter {

	public static readonly NotificationCenter defaultCenter = new NotificationCenter();

	Dictionary<NotificationTypes, List<OnNotificationDelegate>> listeners = new Dictionary<NotificationTypes, List<OnNotificationDelegate>>();

	public void addListener(OnNotificationDelegate newListener, NotificationTypes type){
		if(!listeners.ContainsKey(type)){
			listeners[type] = new List<OnNotificationDelegate>();
		}
		listeners[type].Add(newListener);
	}

	public void postNotification(Notification note){
		if(!listeners.ContainsKey(note.type)){
			return;
		}
		// Iterating a copy lets a listener be removed inside the loop; a listener added during a
		// post waits for the next post.
		foreach(OnNotificationDelegate listener in listeners[note.type].ToArray()){
			UnityEngine.Object target = listener.Target as UnityEngine.Object;
			// The cast to object skips Unity's == overload, so this is true only for a destroyed
			// UnityEngine.Object; plain C# targets and static methods are always called.
			if((object)target != null && target == null){
				listeners[note.type].Remove(listener);
			} else {
				listener(note);
			}
		}
	}
}
