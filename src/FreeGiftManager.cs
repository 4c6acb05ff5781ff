using System;
using UnityEngine;

/// <summary>
/// One free gift a day: the first time it is asked on a calendar day the answer is yes, and that day is
/// remembered.
/// </summary>
public class FreeGiftManager : MonoBehaviour {

	public bool CanGiveAFreeGift(){
		string today = DateTime.Today.ToString("yyyy-MM-dd");
		if(PlayerPrefs.GetString("LastFreeGiftDay") == today){
			return false;
		}
		PlayerPrefs.SetString("LastFreeGiftDay", today);
		PlayerPrefs.Save();
		return true;
	}
}
