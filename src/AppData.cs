/*
 * Keeps the store product ids and game-service ids in a ScriptableObject asset. GetInstance loads
 * the asset named AppData from a Resources folder on first use. When no such asset is found, it
 * falls back to a new instance holding the defaults written here. Later calls return that same
 * object.
 */
using UnityEngine;

[CreateAssetMenu
(fileName = "AppData", menuName = "Settings/AppData", order = 2)]
public class AppData : ScriptableObject {

	[Header("Store product ids")]
	public string Character01 = "character01";
	public string Character02 = "character02";
	public string Character03 = "character03";
	public string Character04 = "character04";
	public string Character05 = "character05";
	public string Character06 = "character06";
	public string Character07 = "character07";
	public string Character08 = "character08";
	public string Character09 = "character09";
	public string Character10 = "character10";
	public string Character11 = "character11";
	public string UnlockAll = "unlockall";
	public string RemoveAds = "removeads";

	[Header("Game services")]
	public string leaderboardId = "leaderboard";
	public string[] androidAchievements = { "achievement00", "achievement01", "achievement02", "achievement03", "achievement04" };

	private static AppData instance = null;

	private AppData(){
	}

	public static AppData GetInstance {
		get {
			if(instance == null){
				instance = Resources.Load("AppData") as AppData;

				if(instance == null){
					instance = ScriptableObject.CreateInstance<AppData>();
				}
			}
			return instance;
		}
	}
}
