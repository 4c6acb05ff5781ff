/*
 * Fork option that sends the flow to its NextView when the player lacks at least one of twelve
 * characters, can afford the price cached from ShopView, and has played more than one game.
 */
using UnityEngine;

public class BuyCharBannerFork : ViewForkOption {

    int charactersPrice;
    
    private void OnEnable () {
        // The price is read again on each enable from the ShopView's second entry, so a ShopView
        // must be in the scene at that point.
        charactersPrice = FindObjectOfType<ShopView>().charactersPrice[1];
    }

    public override bool EvaluateFork () {
        if (
            GameDataSingleton.GetInstance.HaveCharacter00 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter01 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter02 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter03 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter04 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter05 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter06 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter07 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter08 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter09 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter10 == 0 ||
            GameDataSingleton.GetInstance.HaveCharacter11 == 0
            ) {
            // Both checks must hold: with TotalGamesPlayed at 0 or 1 the banner is skipped even
            // when enough currency is held.
            if (GameDataSingleton.GetInstance.TotalCurrency >= charactersPrice && GameDataSingleton.GetInstance.TotalGamesPlayed > 1) {
                return true;}
            }
    
        return false;
    }
}
