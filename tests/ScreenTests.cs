/*
 * Drives the game scene's screens through ButtonsController, taps, key presses and notifications,
 * then checks which of six view objects are active, what the labels show, and the values in
 * GameDataSingleton and PlayerPrefs.txt. Every test begins with Start, which loads the scene with
 * optional preset data, marks today's gift as given and stops GameManager's coroutines so that
 * only the screens change. GameDataSingleton is shared by the scene and the tests, so a test may
 * set its fields before the next frame. The last test runs the program as two processes in one
 * temporary folder to see saved data survive a restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using Test;
using UnityEngine;
using Xunit;
using Views = ViewManager.ViewNames;

/// The screens of the game scene and the flow between them.
public class ScreenTests {

	/// <summary>
	/// AssertOnlyActive compares only these six objects; any other name a test passes is not
	/// checked.
	/// </summary>
	static readonly string[] ViewObjects = { "GameplayView", "ScoreView", "ShopView", "ShopBannerView", "SurpriseBoxView", "SurpriseBoxBannerView" };

	static GameDataSingleton Data { get { return GameDataSingleton.GetInstance; } }

	/// <summary>
	/// This uses the same yyyy-MM-dd form the tests write to LastFreeGiftDay, so the gift counts as
	/// given today.
	/// </summary>
	static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

	/// The game scene with its round stopped, so that only the screens move; the gift of the day is given, so
	/// leaving the gameplay view forks no further than BuyCharBannerFork.
	static void Start(Action<GameDataSingleton> savedData = null){
		// savedData is handed the GameDataSingleton so a test can preset coins and game counts.
		TestScene.Start("game", 0, savedData);
		PlayerPrefs.SetString("LastFreeGiftDay", Today);
		TestScene.Frames(1);
		// Stopping the coroutines halts the round, so views change only when a test changes them.
		GameManager.Instance.StopAllCoroutines();
	}

	static void Open(Views view){
		ButtonsController.SActiveView(view);
		// The frame lets the new view's scripts run before the asserts.
		TestScene.Frames(1);
	}

	static string Text(string label){
		return TestScene.Get<UILabel>(label).text;
	}

	static void Tap(float x = 10f, float y = 10f){
		// (10, 10) is the default point; the collider test builds a 100 × 100 wall that covers it.
		Input.Tap(x, y);
		TestScene.Frames(1);
	}

	static void AssertOnlyActive(params string[] views){
		foreach(string view in ViewObjects) Assert.Equal(Array.IndexOf(views, view) >= 0, TestScene.Active(view));
	}

	[Fact]
	public void OneViewIsOnAtATimeAndTheLastOneCanBeReopened(){
		Start();
		AssertOnlyActive("GameplayView");

		Open(Views.shop);
		AssertOnlyActive("ShopView");
		Assert.True(TestScene.Get<UIButton>("BackButton").Press());
		AssertOnlyActive("GameplayView");
	}

	[Fact]
	public void ACompatibleViewStaysOn(){
		Start();
		// Listing shop in the score view's compatibleViews keeps the score view on when the shop
		// opens.
		TestScene.Get<ScoreView>("ScoreView").compatibleViews = new Views[] { Views.shop };
		Open(Views.score);
		Open(Views.shop);
		AssertOnlyActive("ScoreView", "ShopView");
	}

	[Theory]
	[InlineData(false, "GameplayView")]
	[InlineData(true, "ScoreView")]
	public void ATapChangesViewOnlyWhenItHitsNoCollider(bool overCollider, string view){
		// The wall is a 100 × 100 collider at the origin. When active, it takes the tap and the
		// score view stays. When inactive, the tap changes the view to gameplay.
		Start();
		Open(Views.score);
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
		wall.SetActive(overCollider);

		Tap();

		AssertOnlyActive(view);
	}

	[Fact]
	public void WithTheBackButtonOnlyEscapeLeavesTheView(){
		Start();
		Open(Views.shop);
		Tap();
		AssertOnlyActive("ShopView");

		Input.PressKey(KeyCode.Escape);
		TestScene.Frames(2);
		AssertOnlyActive("ScoreView");
	}

	/// <summary>
	/// Rows: with no gift given today, the surprise box banner comes first. With it given, 50 coins
	/// and a second game open the shop banner, while 49 coins or a first game fall through to the
	/// score view. The preset count is games - 1 because the death adds one game, as the last
	/// assert checks.
	/// </summary>
	[Theory]
	[InlineData(false, 50, 2, "SurpriseBoxBannerView")]
	[InlineData(true, 50, 2, "ShopBannerView")]
	[InlineData(true, 49, 2, "ScoreView")]
	[InlineData(true, 50, 1, "ScoreView")]
	public void LeavingTheRoundForksToTheFirstBannerThatApplies(bool giftGiven, int coins, int games, string view){
		Start(data => {
			data.TotalCurrency = coins;
			data.TotalGamesPlayed = games - 1;
		});
		// An empty last gift day means no gift has been given.
		if(!giftGiven) PlayerPrefs.SetString("LastFreeGiftDay", "");

		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationTypes.onplayerdie));
		TestScene.Frames(1);

		AssertOnlyActive(view);
		Assert.Equal(games, Data.TotalGamesPlayed);
	}

	[Fact]
	public void ABuyBannerNeedsACharacterLeftToBuy(){
		// With 1000 coins and five games, only whether a character is left to buy decides the
		// fork.
		Start(data => {
			data.TotalCurrency = 1000;
			data.TotalGamesPlayed = 5;
		});
		BuyCharBannerFork fork = TestScene.Get<BuyCharBannerFork>("ForkOptions");
		Assert.True(fork.EvaluateFork());
		TestScene.Get<ShopView>("ShopView").UnlockAllCharacters();
		Assert.False(fork.EvaluateFork());
	}

	[Fact]
	public void AFreeGiftIsGivenOnceADay(){
		Start();
		FreeGiftManager gifts = TestScene.Get<FreeGiftManager>("FreeGiftManager");
		// A last gift day of yesterday allows a gift. The first call must record it, so the second
		// is refused.
		PlayerPrefs.SetString("LastFreeGiftDay", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
		Assert.True(gifts.CanGiveAFreeGift());
		Assert.False(gifts.CanGiveAFreeGift());
	}

	[Fact]
	public void BannersPlayTheirTweenAndRewindItWhenLeft(){
		Start();
		Open(Views.shopBanner);
		TweenScale tween = TestScene.Get<ShopBannerView>("ShopBannerView").initAnim;
		// direction is 1 while the banner shows. After the tap leaves for the shop it must be 0.
		Assert.Equal(1, tween.direction);
		Tap();
		AssertOnlyActive("ShopView");
		Assert.Equal(0, tween.direction);
	}

	[Fact]
	public void TheScoreScreenCountsTheCoinsUpAndShowsTheRound(){
		// Three games against two at the start ask for the interstitial, and 5 over a best of 3 is
		// a new best. The coin label starts between 15 and 19, counting up from 20 - 5, the total
		// before this game's coins, to 20 within 300 frames under one coin loop sound. Escape,
		// then a true answer to the dialog, stops the host.
		Start(data => data.TotalGamesPlayed = 2);
		Data.LastScore = 5;
		Data.BestScore = 3;
		Data.LastGameCurrency = 5;
		Data.TotalCurrency = 20;
		Data.TotalGamesPlayed = 3;
		Data.SelectedCharacter = 2;

		string shown = TestScene.Output(() => Open(Views.score));

		Assert.True(TestScene.Active("NewBestScoreLabel"));
		Assert.Equal(5, Data.BestScore);
		Assert.Equal("BEST:   5", Text("BestScoreLabel"));
		Assert.Equal("5", Text("LastScoreLabel"));
		Assert.True(TestScene.Active("Character02") && !TestScene.Active("Character00"));
		Assert.Contains("showHZInterstitialAd", shown);
		Assert.InRange(int.Parse(Text("TotalCoinsLabel")), 15, 19);
		Assert.Equal(1, TestScene.Count("Audio: GrantCoinsLoop"));
		Assert.True(TestScene.RunUntil(() => Text("TotalCoinsLabel") == "20", 300));

		Assert.Contains("5", TestScene.Output(() => TestScene.Get<UIButton>("ShareButton").Press()));
		// The onscoreloaded notification must leave the best label at 5.
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationTypes.onscoreloaded));
		Assert.Equal("5", Text("BestScoreLabel"));
		Input.PressKey(KeyCode.Escape);
		TestScene.Frames(2);
		AlleTro.Dialog.Answer(true);
		Assert.False(Host.Running);
	}

	[Theory]
	[InlineData(5, 3, true)]
	[InlineData(3, 3, false)]
	public void OnlyAScoreAboveTheBestIsANewBest(int last, int best, bool newBest){
		Start();
		Data.LastScore = last;
		Data.BestScore = best;
		Open(Views.score);
		Assert.Equal(newBest, TestScene.Active("NewBestScoreLabel"));
		Assert.Equal(Math.Max(last, best), Data.BestScore);
	}

	[Theory]
	[InlineData(2, 3, 0, true)]
	[InlineData(2, 4, 0, false)]
	[InlineData(3, 3, 0, false)]
	[InlineData(0, 3, 0, false)]
	[InlineData(2, 3, 1, false)]
	public void AnInterstitialIsAskedForEveryThirdGameUnlessAdsAreRemoved(int gamesAtStart, int games, int adsRemoved, bool shown){
		Start(data => data.TotalGamesPlayed = gamesAtStart);
		Data.TotalGamesPlayed = games;
		Data.AreAdsRemoved = adsRemoved;
		Assert.Equal(shown, TestScene.Output(() => Open(Views.score)).Contains("showHZInterstitialAd"));
	}

	[Fact]
	public void TheShopSellsACharacterForCoinsAndTheNextRoundUsesTheSelectedOne(){
		Start(data => data.TotalCurrency = 120);
		Open(Views.shop);
		Data.FocusedCharacter = 3;
		TestScene.Frames(1);
		Assert.Equal("150", Text("CoinPriceLabel"));
		Assert.Equal("---", Text("MoneyPriceLabel"));
		Assert.False(TestScene.Get<UIButton>("CoinPurchaseButton").Press());

		Data.FocusedCharacter = 1;
		TestScene.Frames(1);
		Assert.False(TestScene.Active("PlayButton"));
		Assert.True(TestScene.Get<UIButton>("CoinPurchaseButton").Press());
		Assert.Equal(1, Data.HaveCharacter01);
		Assert.Equal(70, Data.TotalCurrency);
		Assert.Equal("70", Text("CoinsLabel"));
		Assert.Contains("HaveCharacter01\t1", File.ReadAllText("PlayerPrefs.txt"));
		Assert.True(TestScene.Active("PlayButton"));
		Assert.False(TestScene.Active("CoinPurchaseButton"));

		Assert.True(TestScene.Get<UIButton>("PlayButton").Press());
		TestScene.Frames(1);
		Assert.Equal(1, Data.SelectedCharacter);
		Assert.True(TestScene.Active("GameplayView"));
		Assert.Equal("Head01", TestScene.Get<SpriteRenderer>("Head").sprite.name);
		Assert.Equal("Background01", TestScene.Get<SpriteRenderer>("Background").sprite.name);
		Assert.Equal("Skin01", TestScene.Get<MeshRenderer>("Dragon").material.mainTexture.name);
	}

	[Fact]
	public void TheStoreAnswersUnpaidSoNothingIsUnlocked(){
		Start();
		Open(Views.shop);
		Data.FocusedCharacter = 3;
		TestScene.Frames(1);

		// Each of the three store buttons must print "not paid" once. PlayerBuying is set, and the
		// three unlock flags together stay 0.
		string asked = TestScene.Output(() => {
			TestScene.Get<UIButton>("MoneyPurchaseButton").Press();
			TestScene.Get<UIButton>("UnlockAllButton").Press();
			TestScene.Get<UIButton>("RemoveAdsButton").Press();
		});

		Assert.Equal(3, asked.Split("not paid").Length - 1);
		Assert.True(Data.PlayerBuying);
		Assert.Equal(0, Data.HaveCharacter03 + Data.AllCharsUnlocked + Data.AreAdsRemoved);
	}

	[Fact]
	public void UnlocksAndRefundsWorkWhenTheStoreCallsThem(){
		Start();
		Open(Views.shop);
		ShopView shop = TestScene.Get<ShopView>("ShopView");

		shop.UnlockCharacter(5);
		Assert.Equal(1, Data.HaveCharacter05);
		Assert.False(shop.charactersBlackSprite[5].enabled);
		shop.RefundCharacter(5);
		Assert.Equal(0, Data.HaveCharacter05);
		Assert.True(shop.charactersBlackSprite[5].enabled);

		shop.UnlockAllCharacters();
		Assert.Equal(2, Data.AllCharsUnlocked + Data.HaveCharacter11);
		Assert.False(shop.unlockAllButton.enabled);
		shop.RefundUnlockAllCharacters();
		Assert.Equal(0, Data.AllCharsUnlocked + Data.HaveCharacter11);
		Assert.True(shop.unlockAllButton.enabled);

		shop.RemoveAds();
		Assert.Equal(1, Data.AreAdsRemoved);
		Assert.False(shop.removeAdsButton.enabled || shop.removeAdsButton2.enabled);
		shop.RefundRemoveAds();
		Assert.Equal(0, Data.AreAdsRemoved);
		Assert.True(shop.removeAdsButton.enabled && shop.removeAdsButton2.enabled);
	}

	[Fact]
	public void TheSurpriseBoxGivesACharacterFirstThenCoins(){
		Start();
		Open(Views.surpriseBoxBanner);
		Tap();
		AssertOnlyActive("SurpriseBoxView");
		Animator box = TestScene.Get<Animator>("GiftBox");

		Tap();
		Tap();
		Assert.Equal(new[] { "ActiveAnim" }, box.triggers);
		box.gameObject.SendMessage("AddCoins");
		Assert.Equal(1, Data.HaveCharacter03);
		Assert.Equal(1, Data.FreeGiftIndex);
		box.gameObject.SendMessage("FinishEvent");
		Tap();
		Assert.Equal("DisableAnim", box.triggers[1]);
		AssertOnlyActive("ScoreView");

		Open(Views.surpriseBox);
		// The amount shown must be one of amountOfFreeCoins, and the total, starting from no
		// coins, becomes exactly that amount.
		int coins = int.Parse(Text("AmountOfCoinsLabel"));
		Assert.Contains(coins, TestScene.Get<SurpriseBoxView>("SurpriseBoxView").amountOfFreeCoins);
		Tap();
		box.gameObject.SendMessage("AddCoins");
		Assert.Equal(coins, Data.TotalCurrency);
		Assert.True(TestScene.RunUntil(() => Text("BoxTotalCoinsLabel") == coins.ToString(), 300));
		Assert.Contains("TotalCurrency\t" + coins, File.ReadAllText("PlayerPrefs.txt"));
	}

	[Theory]
	[InlineData(new[] { -1, 100, 200 }, 10)]
	[InlineData(new[] { -1, -1, 100 }, 25)]
	[InlineData(new[] { -1, 0 }, 25)]
	public void TheCoinRollTakesTheRangeItFallsInOrElseTheLastAmount(int[] thresholds, int coins){
		// FreeGiftIndex 1 skips the character, so the box rolls coins. With thresholds -1, 100,
		// 200 the amount is 10. With -1, -1, 100 or -1, 0 it is 25.
		Start(data => data.FreeGiftIndex = 1);
		TestScene.Get<SurpriseBoxView>("SurpriseBoxView").probFreeCoins = thresholds;
		Open(Views.surpriseBox);
		Assert.Equal(coins.ToString(), Text("AmountOfCoinsLabel"));
	}

	[Fact]
	public void TheSavedDataIsReadBackOnTheNextStart(){
		string folder = Directory.CreateTempSubdirectory().FullName;
		// Tutorial 0 is saved first. 1200 frames, 20 s at 1/60 s, give a round time to end. A
		// second process in the same folder then prints the prefs: one game, a score starting with
		// 1 to 9, and the tutorial value kept.
		File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), "Tutorial\t0\n");
		Run(folder, "frames 1200\n");
		string second = Run(folder, "prefs\n");
		Assert.Contains("TotalGamesPlayed = 1", second);
		Assert.Matches("LastScore = [1-9]", second);
		Assert.Contains("Tutorial = 0", second);
	}

	static string Run(string folder, string script){
		// Runs the assembly holding Program under dotnet with the argument game, from the given
		// folder, so PlayerPrefs.txt is read and written there.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location + " game");
		start.WorkingDirectory = folder;
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		using(Process program = Process.Start(start)){
			program.StandardInput.Write(script);
			// Closing input marks the end of the script. All output is read before WaitForExit so
			// that a full output pipe cannot stall the child.
			program.StandardInput.Close();
			string output = program.StandardOutput.ReadToEnd();
			program.WaitForExit();
			return output;
		}
	}
}
