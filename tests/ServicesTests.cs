// Callers of the services nothing in the game calls: audio, the two ad managers, game services and the build
// counters. The ad network's and the SDK's events are raised here as the network would raise them.
using System;
using System.IO;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class ServicesTests {

	static int Count(string text, string part){
		// Split yields one more piece than there are non-overlapping matches.
		return text.Split(part).Length - 1;
	}

	static AudioManager Audio(){
		TestScene.Start("game");
		return TestScene.Get<AudioManager>("AudioManager");
	}

	/// The game scene, with the ad delegates cleared so that this test's InitializeAds subscribes once.
	static AdsManager Ads(bool initialize = true){
		TestScene.Start("game");
		LabCave.Bridge.InterstitialAdDisplayListenerDelegate = null;
		LabCave.Bridge.IncentivizedAdDisplayListenerDelegate = null;
		LabCave.Bridge.BannerAdDisplayListenerDelegate = null;
		// With initialize false, a test can set hzIds first and call InitializeAds itself.
		if(initialize) AdsManager.GetInstance.InitializeAds();
		return AdsManager.GetInstance;
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void PlayMakesASourceThatLoopsOrGoesAfterTheClip(bool atEmitter, bool loop){
		AudioManager audio = Audio();
		Transform emitter = new GameObject("Emitter").transform;
		emitter.position = new Vector3(1f, 2f, 3f);
		AudioClip clip = SceneTools.Clip("Beep", 0.5f);

		AudioSource source = atEmitter ? audio.Play(clip, emitter, 0.5f, 1.5f, loop) : audio.Play(clip, emitter.position, 0.5f, 1.5f, loop);

		Assert.Equal("Audio: Beep", source.name);
		Assert.Equal(new Vector3(1f, 2f, 3f), source.transform.position);
		Assert.Equal(atEmitter ? emitter : null, source.transform.parent);
		Assert.True(source.isPlaying && source.loop == loop && source.volume == 0.5f && source.pitch == 1.5f);
		TestScene.Frames(29);
		// Unity's == treats a destroyed source as null.
		Assert.True(source != null);
		TestScene.Frames(2);
		Assert.Equal(loop, source != null);
	}

	// A reloaded scene brings its audio manager again: the one that lives on stays in charge.
	[Fact]
	public void ASecondAudioManagerGivesWayToTheOneThatLivesOn(){
		AudioManager audio = Audio();
		TestScene.Frames(1);
		// After one frame the copy must be gone, leaving the original as the singleton's
		// audioManager.
		UnityEngine.Object.Instantiate(audio.gameObject);
		TestScene.Frames(1);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManager>());
		Assert.Same(audio, GameDataSingleton.GetInstance.audioManager);
	}

	[Fact]
	public void MusicPlaysStopsAndPausesAtOnce(){
		AudioManager audio = Audio();
		// The volume starts at 0 so that PlayMusic(true) is seen to raise it to 1.
		AudioListener.volume = 0f;
		audio.PlayMusic(true);
		Assert.True(audio.sourceMusic.isPlaying && AudioListener.volume == 1f && !audio.AudioMute);
		audio.StopMusic(true);
		Assert.True(!audio.sourceMusic.isPlaying && AudioListener.volume == 0f && audio.AudioMute);
		audio.PlayMusic(true);
		audio.PauseMusic(true);
		Assert.True(!audio.sourceMusic.isPlaying && AudioListener.volume == 0f && audio.AudioMute);
	}

	// While time is stopped the fades gain manualGainTTime a frame: 3 s in 150 frames, 0.5 s in 25.
	[Theory]
	[InlineData(1f, 180, 30)]
	[InlineData(0f, 150, 25)]
	public void MusicFadesInAndOutOverItsTimes(float timeScale, int framesIn, int framesOut){
		AudioManager audio = Audio();
		audio.StopMusic(true);
		Time.timeScale = timeScale;

		audio.PlayMusic();
		Assert.True(audio.sourceMusic.isPlaying && audio.sourceMusic.volume == 0f && AudioListener.volume == 1f);
		TestScene.Frames(framesIn / 2);
		Assert.Equal(0.4f, audio.sourceMusic.volume, 2);
		TestScene.Frames(framesIn / 2 + 1);
		Assert.Equal(0.8f, audio.sourceMusic.volume);

		audio.StopMusic();
		TestScene.Frames(framesOut / 2);
		Assert.Equal(0.4f, audio.sourceMusic.volume, 1);
		Assert.True(audio.sourceMusic.isPlaying && AudioListener.volume == 1f);
		TestScene.Frames(framesOut / 2 + 1);
		Assert.True(!audio.sourceMusic.isPlaying && audio.sourceMusic.volume == 0f && AudioListener.volume == 0f);
		// With true, the fade is skipped and the volume goes straight to 0.8.
		audio.PlayMusic(true);
		Assert.Equal(0.8f, audio.sourceMusic.volume);
	}

	[Fact]
	public void SwitchesAndSceneMuteFollowTheMuteState(){
		AudioManager audio = Audio();
		GameObject on = new GameObject("On"), off = new GameObject("Off");
		AudioListener.volume = 1f;
		audio.SceneNeedsMute();
		Assert.Equal(1f, AudioListener.volume);

		Assert.False(audio.SwitchOnOffMusic(false, true));
		audio.SwitchSoundSprites(on, off);
		Assert.True(audio.AudioMute && !on.activeSelf && off.activeSelf);
		AudioListener.volume = 1f;
		audio.SceneNeedsMute();
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(audio.SwitchOnOffMusic(true, true));
		Assert.True(audio.AudioMute);

		Assert.True(audio.SwitchOnOffMusic(false, true));
		audio.SwitchSoundSprites(on, off);
		Assert.True(!audio.AudioMute && audio.sourceMusic.isPlaying && on.activeSelf && !off.activeSelf);
		Assert.False(audio.SwitchOnOffMusic(true, true));
		Assert.True(audio.AudioMute && !audio.sourceMusic.isPlaying);
	}

	[Theory]
	[InlineData("", true, "Warning: HZ Id incorrecta")]
	[InlineData("hz", false, "Warning: HZ Id no seleccionada")]
	[InlineData("hz", true, "")]
	public void InitializeAdsChecksTheHeyZapIdsAndListens(string id, bool enabled, string warning){
		AdsManager ads = Ads(false);
		ads.hzIds = new[] { new AdsManager.HeyzapID { name = "main", id = id, isEnabled = enabled } };
		Assert.Equal(warning, TestScene.Output(ads.InitializeAds));
		Assert.NotNull(LabCave.Bridge.InterstitialAdDisplayListenerDelegate);
		Assert.NotNull(LabCave.Bridge.IncentivizedAdDisplayListenerDelegate);
		Assert.NotNull(LabCave.Bridge.BannerAdDisplayListenerDelegate);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(false, true)]
	[InlineData(true, true)]
	public void AnAdOnScreenPausesTheListenerUnlessMuted(bool muted, bool rewarded){
		Ads();
		if(muted) GameDataSingleton.GetInstance.audioManager.StopMusic(true);
		GameDataSingleton.GetInstance.ShowingAd = false;
		AudioListener.pause = false;
		LabCave.Bridge.AdDisplayListener raise = rewarded ? LabCave.Bridge.IncentivizedAdDisplayListenerDelegate : LabCave.Bridge.InterstitialAdDisplayListenerDelegate;

		raise("show", "default");
		Assert.Equal(!muted, AudioListener.pause);
		Assert.Equal(rewarded, GameDataSingleton.GetInstance.ShowingAd);
		AudioListener.pause = true;
		raise("hide", "default");
		Assert.Equal(muted, AudioListener.pause);
		Assert.False(GameDataSingleton.GetInstance.ShowingAd);
	}

	[Theory]
	[InlineData("incentivized_result_complete", "free-coins", "ongrantfreecoins", "")]
	[InlineData("incentivized_result_complete", "continue-for-free", "oncontinueforfreetrue", "")]
	[InlineData("incentivized_result_incomplete", "free-coins", "", "")]
	[InlineData("failed", "free-coins", "", "LabCave.Bridge.showMessage No videos available: We are currently out of videos to show you. Please try again later.")]
	public void RewardedResultsPostByTagAndAFailureShowsTheMessage(string state, string tag, string posted, string printed){
		Ads();
		string got = "";
		NotificationCenter.defaultCenter.addListener(note => got += note.type, NotificationTypes.ongrantfreecoins);
		NotificationCenter.defaultCenter.addListener(note => got += note.type, NotificationTypes.oncontinueforfreetrue);
		Assert.Equal(printed, TestScene.Output(() => LabCave.Bridge.IncentivizedAdDisplayListenerDelegate(state, tag)));
		Assert.Equal(posted, got);
	}

	// Both calls set the rect to a blank Rect, as the code says.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ALoadedBannerResizesTheGameplayCameraAndHidingResizesItBack(bool resize){
		// A failed banner leaves IsBannerLoaded at 0 and the camera rect full. A loaded banner
		// sets it to 1 and, with resizeViewport, changes the rect. HideBanner is checked after the
		// rect is put back to full.
		AdsManager ads = Ads();
		ads.resizeViewport = resize;
		Rect full = new Rect(0f, 0f, 1f, 1f);
		LabCave.Bridge.BannerAdDisplayListenerDelegate("failed", "default");
		Assert.True(GameDataSingleton.GetInstance.IsBannerLoaded == 0 && Camera.main.rect.Equals(full));

		LabCave.Bridge.BannerAdDisplayListenerDelegate("loaded", "default");
		Assert.Equal(1, GameDataSingleton.GetInstance.IsBannerLoaded);
		Assert.Equal(resize ? new Rect() : full, Camera.main.rect);
		Camera.main.rect = full;
		ads.HideBanner();
		Assert.Equal(resize ? new Rect() : full, Camera.main.rect);
	}

	static object Ad(bool rewarded){
		// The rewarded ad is the shared RewardBasedVideoAd.Instance. The interstitial is read from
		// AdsManagerAdMob's private static field.
		return rewarded ? RewardBasedVideoAd.Instance : typeof(AdsManagerAdMob).GetField("adMobInterstitialAd", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
	}

	/// Raises the SDK's event on the ad, as the SDK would.
	static void Raise(object ad, string name){
		// The handlers are read from the private field named after the event. A null field means
		// none are attached, so nothing is raised.
		Delegate handlers = (Delegate)ad.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ad);
		if(handlers != null) handlers.DynamicInvoke(ad, EventArgs.Empty);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AdMobWithNoAdAnswersFalseAndRequestsAgainAsAClosedAdDoes(bool rewarded){
		// Clearing every private field of the shared rewarded ad drops handlers left by earlier
		// tests, so each handler logs once.
		foreach(FieldInfo f in typeof(RewardBasedVideoAd).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) f.SetValue(RewardBasedVideoAd.Instance, null);
		string failed = "HandleOnAdFailedLoaded" + (rewarded ? "Rewarded" : "Interstitial");
		Action request = rewarded ? AdsManagerAdMob.requestAdMobRewardMediation : AdsManagerAdMob.requestAdMobInterstitialMediation;
		Func<bool> show = rewarded ? AdsManagerAdMob.showAdMobRewardedAd : AdsManagerAdMob.showAdMobInterstitialAd;
		bool shown = true;

		// No ad loads here, so a request logs exactly one failure. A show then finds no ad,
		// returns false and requests once more.
		Assert.Equal(1, Count(TestScene.Output(request), failed));
		object first = Ad(rewarded);
		string log = TestScene.Output(() => shown = show());
		Assert.False(shown);
		Assert.True(Count(log, "Request admob") == 1 && Count(log, failed) == 1, log);

		object ad = Ad(rewarded);
		// While an ad is opening, show returns false and prints a message containing "Otro
		// anuncio" without requesting. Closing that ad requests once again.
		Raise(ad, "OnAdOpening");
		log = TestScene.Output(() => shown = show());
		Assert.False(shown);
		Assert.True(log.Contains("Otro anuncio") && !log.Contains("Request"), log);
		log = TestScene.Output(() => Raise(ad, "OnAdClosed"));
		Assert.True(Count(log, "Request admob") == 1 && Count(log, failed) == 1, log);
		// For the interstitial, closing the first ad object or the just-closed one again must
		// print nothing.
		if(!rewarded) Assert.Equal("", TestScene.Output(() => { Raise(first, "OnAdClosed"); Raise(ad, "OnAdClosed"); }));
		Assert.Equal(1, Count(TestScene.Output(() => show()), "Request admob"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void GameServicesGetTheScoreAndEachAchievementOnceOnlyWhenSignedIn(bool auth){
		// Clearing the prefs and the file keeps earlier runs' achievements from changing what is
		// sent.
		PlayerPrefs.DeleteAll();
		File.Delete("PlayerPrefs.txt");
		GameDataSingleton data = GameDataSingleton.GetInstance;
		data.GameCenterAuth = auth;
		string sent = TestScene.Output(() => {
			ChallengesManager.UpdateLeaderBoard(42);
			// Achievement 0 is unlocked twice, but the expected text lists it once, so the repeat
			// sends nothing.
			for(int i = 0; i < 5; i++) ChallengesManager.GetInstance.UnlockAchievement(i);
			ChallengesManager.GetInstance.UnlockAchievement(0);
		});

		string expected = "LabCave.Bridge.reportScore 42 leaderboard";
		for(int i = 0; i < 5; i++) expected += Environment.NewLine + "LabCave.Bridge.UnlockAchievement achievement0" + i;
		// Signed in, the score and achievement00 to achievement04 are sent in order and saved.
		// Signed out, nothing is sent, the flags stay false and no prefs file is written.
		Assert.Equal(auth ? expected : "", sent);
		Assert.True(data.Achievement00 == auth && data.Achievement04 == auth);
		Assert.Equal(auth, File.Exists("PlayerPrefs.txt") && File.ReadAllText("PlayerPrefs.txt").Contains("Achievement04\t1"));
	}

	[Fact]
	public void BuildsOfOneBundleVersionCountAndANewVersionStartsFromOne(){
		BuildVersionControl builds = ScriptableObject.CreateInstance<BuildVersionControl>();
		// The iOS counter is private, so it is read by reflection.
		FieldInfo iOS = typeof(BuildVersionControl).GetField("iOSDevelopmentVersion", BindingFlags.Instance | BindingFlags.NonPublic);
		builds.OnNewAndroidBuild("1.0");
		builds.OnNewAndroidBuild("1.0");
		builds.OnNewIOSBuild("1.0");
		Assert.True(builds.BundleVersion == "1.0" && builds.DevelopmentVersion == 2 && (int)iOS.GetValue(builds) == 1);

		builds.OnNewIOSBuild("1.1");
		Assert.True(builds.BundleVersion == "1.1" && builds.DevelopmentVersion == 0 && (int)iOS.GetValue(builds) == 1);
		builds.OnNewAndroidBuild("1.1");
		Assert.True(builds.DevelopmentVersion == 1 && (int)iOS.GetValue(builds) == 1);
	}
}
