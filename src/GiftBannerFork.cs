/*
 * Fork option that is chosen whenever the scene's FreeGiftManager, looked up once in Awake,
 * reports that a free gift can be given.
 */
using UnityEngine;

public class GiftBannerFork : ViewForkOption {

    FreeGiftManager freeGiftMan;
	
    private void Awake () {
        freeGiftMan = FindObjectOfType<FreeGiftManager>();
    }

    public override bool EvaluateFork () {
        return freeGiftMan.CanGiveAFreeGift();
    }
}
