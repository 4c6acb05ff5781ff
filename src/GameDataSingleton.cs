/*
 * Holds one shared instance, created on the first GetInstance call, with the game's saved progress
 * and a few session flags. Its int and bool properties keep no copy: each read calls PlayerPrefs
 * and each write stores straight into it, so a value written anywhere is seen by the next read at
 * once. Get and Set take the PlayerPrefs key from the calling property's name, so the property
 * list below is also the list of saved keys. audioManager and shopView are plain references filled
 * in from outside; nothing here sets them.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The game's data. Each int and bool property is kept in PlayerPrefs under its own name, and SaveData
/// writes them to disk; PlayerBuying, ShowingAd and GameCenterAuth live only in memory.
/// </summary>
public class GameDataSingleton {

	private static GameDataSingleton instance = null;

	public AudioManager audioManager;
	public ShopView shopView;

	public bool PlayerBuying { get; set; }
	public bool ShowingAd { get; set; }
	public bool GameCenterAuth { get; set; }

	/// <summary>
	/// Private, so the only instance comes from GetInstance.
	/// </summary>
	private GameDataSingleton(){
	}

	public static GameDataSingleton GetInstance {
		get {
			if(instance == null){
				instance = new GameDataSingleton();
			}
			return instance;
		}
	}

	public void SaveData(){
		PlayerPrefs.Save();
	}

	/// <summary>
	/// CallerMemberName fills key with the calling property's name, so the Tutorial getter reads
	/// PlayerPrefs key "Tutorial" with default 1. Renaming a property changes its key and leaves
	/// its saved value behind.
	/// </summary>
	int Get(int defaultValue = 0, [CallerMemberName] string key = ""){ return PlayerPrefs.GetInt(key, defaultValue); }
	void Set(int value, [CallerMemberName] string key = ""){ PlayerPrefs.SetInt(key, value); }

	/// <summary>
	/// Reads 1 until another value is stored, as on a fresh install.
	/// </summary>
	public int Tutorial { get { return Get(1); } set { Set(value); } }
	public int TotalCurrency { get { return Get(); } set { Set(value); } }
	public int LastGameCurrency { get { return Get(); } set { Set(value); } }
	public int LastScore { get { return Get(); } set { Set(value); } }
	public int BestScore { get { return Get(); } set { Set(value); } }
	public int TotalGamesPlayed { get { return Get(); } set { Set(value); } }
	public int SelectedCharacter { get { return Get(); } set { Set(value); } }
	public int FocusedCharacter { get { return Get(); } set { Set(value); } }
	public int FreeGiftIndex { get { return Get(); } set { Set(value); } }
	public int AreAdsRemoved { get { return Get(); } set { Set(value); } }
	public int IsBannerLoaded { get { return Get(); } set { Set(value); } }
	public int AllCharsUnlocked { get { return Get(); } set { Set(value); } }

	/// <summary>
	/// The only character owned from the start: it reads 1 when unset, while the other
	/// HaveCharacter keys read 0.
	/// </summary>
	public int HaveCharacter00 { get { return Get(1); } set { Set(value); } }
	public int HaveCharacter01 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter02 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter03 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter04 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter05 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter06 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter07 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter08 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter09 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter10 { get { return Get(); } set { Set(value); } }
	public int HaveCharacter11 { get { return Get(); } set { Set(value); } }

	public int Char01InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char02InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char03InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char04InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char05InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char06InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char07InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char08InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char09InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char10InGamePurchased { get { return Get(); } set { Set(value); } }
	public int Char11InGamePurchased { get { return Get(); } set { Set(value); } }

	/// <summary>
	/// Stored as 1 or 0; any other stored int, such as 2, reads as false.
	/// </summary>
	public bool Achievement00 { get { return Get() == 1; } set { Set(value ? 1 : 0); } }
	public bool Achievement01 { get { return Get() == 1; } set { Set(value ? 1 : 0); } }
	public bool Achievement02 { get { return Get() == 1; } set { Set(value ? 1 : 0); } }
	public bool Achievement03 { get { return Get() == 1; } set { Set(value ? 1 : 0); } }
	public bool Achievement04 { get { return Get() == 1; } set { Set(value ? 1 : 0); } }
}
