using UnityEngine;

// View - Gameplay
public class GamePlayScreen : View {

	private static GamePlayScreen instance = null;

	public static GamePlayScreen GetInstance {
		get {
			return instance;
		}
	}

	protected override void Awake(){
		base.Awake();
		instance = this;
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlayerDie), NotificationTypes.onplayerdie);
	}

	// Each time the view opens a round starts.
	public override void OnEnable(){
		base.OnEnable();
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationTypes.onstartgame));
	}

	// The game is counted and saved before the next view opens.
	private void OnPlayerDie(Notification note){
		GameDataSingleton.GetInstance.TotalGamesPlayed++;
		GameDataSingleton.GetInstance.SaveData();
		ButtonsController.SActiveView(nextDefaultView);
	}

	public void ChangeCameraRect(Rect rect){
		Camera.main.rect = rect;
	}
}
