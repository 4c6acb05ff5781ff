// Scene "game": the whole game as its scene would hold it. The world (camera, audio, the dragon's tube with
// the game manager, head, chrysalis, background, particles, level line, candy) comes first, the views after
// it, so the gameplay view's first onstartgame finds the world awake. Fireball, change circle and enemy are
// prefabs kept out of the scene.
using Test;
using UnityEngine;
using static SceneTools;

public static class GameScene {

	static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1f);

	public static GameObject Build(){
		GameObject scene = new GameObject("GameScene");
		scene.SetActive(false);

		// -- World ------------------------------------------------------------------------------------------
		GameObject cameraObject = Child(scene, "Main Camera");
		cameraObject.transform.position = new Vector3(0f, 0f, -40f);
		Camera cam = cameraObject.AddComponent<Camera>();
		CameraShake shake = cameraObject.AddComponent<CameraShake>();
		shake.maxDisplacement = new Vector2(0.3f, 0.3f);
		shake.speedDisplacement = new Vector2(6f, 6f);
		shake.shakeDuration = 0.5f;
		shake.shakeClip = Clip("Shake");
		FocusEffect focus = cameraObject.AddComponent<FocusEffect>();
		focus.mat = Material("Focus");
		focus.maxTime = 0.5f;
		focus.maxIntensity = 1f;
		focus.animIntensity = Curve(0f, 0f, 1f, 1f);

		GameObject audioObject = Child(scene, "AudioManager");
		AudioSource music = audioObject.AddComponent<AudioSource>();
		music.clip = Clip("Music", 60f);
		music.loop = true;
		AudioManager audioManager = audioObject.AddComponent<AudioManager>();
		audioManager.sourceMusic = music;
		audioManager.sourceMusicVolume = 0.8f;

		LevelConfigurations levels = ScriptableObject.CreateInstance<LevelConfigurations>();
		levels.levelConfs = new LevelConfigurations.LevelStruct[] {
			Level(Vector3.zero, 0f, Arc(3f, 0.75f), Arc(2f, 0.5f), Arc(3f, 1f)),
			Level(new Vector3(0f, 1f, 0f), 0.25f, Arc(2.5f, 0.75f), Arc(2.5f, 0.75f))
		};

		GameObject dragon = Child(scene, "Dragon");
		Renderer(dragon, "DragonBody");
		TubeBuilder tube = dragon.AddComponent<TubeBuilder>();
		tube.widthTube = 0.4f;
		tube.pointsInCircle = 8;
		tube.pointsInLength = 20;
		CurveManager curve = dragon.AddComponent<CurveManager>();
		curve.widthCurve = Curve(0f, 0f, 1f, 0.9f);
		curve.lengthCurve = 1f;
		curve.tubeBuilder = tube;
		tube.curveManager = curve;
		GameManager gameManager = dragon.AddComponent<GameManager>();
		curve.gameManager = gameManager;
		ShadowRender shadow = dragon.AddComponent<ShadowRender>();
		shadow.mat = Material("Shadow");
		Set(shadow, "cam", cam);

		GameObject head = Child(scene, "Head");
		head.AddComponent<SpriteRenderer>().sharedMaterial = Material("Head");
		head.AddComponent<HeadBehaviour>().curveManager = curve;
		BoxCollider headCollider = head.AddComponent<BoxCollider>();
		headCollider.isTrigger = true;
		headCollider.size = new Vector3(1.2f, 1.2f, 100f);

		GameObject chrysalisObject = Child(scene, "Chrysalis");
		Renderer(chrysalisObject, "Chrysalis");
		ChrysalisPlayer chrysalis = chrysalisObject.AddComponent<ChrysalisPlayer>();
		chrysalis.gameManager = gameManager;
		chrysalis.tubeBuilder = tube;
		chrysalis.showGraduallyTime = 1f;
		chrysalis.subDimI = 2;
		chrysalis.dimJ = 4;
		chrysalis.slowDownVelAnim = Curve(0f, 0f, 1f, 1f);
		chrysalis.vel = 3f;
		chrysalis.rotVel = 90f;
		chrysalis.animVel = Curve(0f, 1f, 1f, 0f);
		chrysalis.animScale = Curve(0f, 1f, 1f, 0.97f);
		chrysalis.animRot = Curve(0f, 1f, 1f, 0f);
		chrysalis.maxVelTime = 1.5f;
		chrysalis.Chrysalis = Clip("Chrysalis");
		chrysalis.Explode = Clip("Explode");
		chrysalisObject.SetActive(false);

		GameObject background = Child(scene, "Background");
		background.transform.position = new Vector3(0f, 0f, 30f);
		background.AddComponent<SpriteRenderer>();

		gameManager.headDragonObject = head;
		gameManager.skinDragonObject = dragon;
		gameManager.backgroundDragonObject = background;
		gameManager.dragonCharactersAsset = new GameManager.DragonCharacterAsset[12];
		for(int i = 0; i < 12; i++){
			gameManager.dragonCharactersAsset[i].headSprite = Sprite("Head" + i.ToString("00"));
			gameManager.dragonCharactersAsset[i].skinTexture = new Texture2D(1, 1);
			gameManager.dragonCharactersAsset[i].skinTexture.name = "Skin" + i.ToString("00");
			gameManager.dragonCharactersAsset[i].backgroundSprite = Sprite("Background" + i.ToString("00"));
		}
		gameManager.levelConfigutations = levels;
		gameManager.velCurve = 0.5f;
		gameManager.fireBall = FireballPrefab();
		gameManager.changeCirclePrefab = ChangeCirclePrefab();
		gameManager.enemyPrefab = EnemyPrefab();
		gameManager.maxSpawnEnemyRatio = 4f;
		gameManager.minSpawnEnemyRatio = 1.5f;
		gameManager.recoverySpawnEnemyRatio = 0.3f;
		gameManager.damageSpawnEnemyRatio = 1f;
		gameManager.maxSpawnFireballRatio = 2f;
		gameManager.minSpawnFireballRatio = 0.5f;
		gameManager.recoverySpawnFireballRatio = 0.1f;
		gameManager.damageSpawnFireballRatio = 0.3f;
		gameManager.backgroundParticlesSuccess = Particles(scene, "SuccessParticles", ParticleSystemScript.KindSystem.SuccessParticles);
		gameManager.backgroundParticlesFail = Particles(scene, "FailParticles", ParticleSystemScript.KindSystem.FailParticles);
		gameManager.tubeBuilder = tube;
		gameManager.chrysalisPlayer = chrysalis;
		gameManager.prewarmFactor = 1f;
		gameManager.evolutionColorHeadCurve = Curve(0f, 0f, 1f, 1f);
		gameManager.dragoonAppears = Clip("DragonAppears");
		gameManager.getCoin = Clip("GetCoin");
		gameManager.failCoin = Clip("FailCoin");
		gameManager.spawnEnemy = Clip("SpawnEnemy");
		gameManager.slowMoIn = Clip("SlowMoIn");
		gameManager.slowMoOut = Clip("SlowMoOut");
		focus.dragonHead = head.transform;
		focus.gameManager = gameManager;

		GameObject editorObject = Child(scene, "LevelEditor");
		Renderer(editorObject, "Line");
		LevelEditor editor = editorObject.AddComponent<LevelEditor>();
		editor.meshSize = 200;
		editor.totalTime = 4f;
		editor.lineMat = editorObject.GetComponent<MeshRenderer>().sharedMaterial;
		editor.gameManager = gameManager;
		editor.levelConfigurations = levels;

		GameObject candyObject = Child(scene, "Candy");
		Renderer(candyObject, "Candy");
		CandyBehaviour candy = candyObject.AddComponent<CandyBehaviour>();
		candy.animSwitch = Curve(0f, 0f, 1f, 1f);
		candy.offTime = 0.5f;
		candy.transitionTime = 0.25f;
		candy.onTime = 0.5f;
		candy.animInitialScale = Curve(0f, 0f, 1f, 1f);
		candy.initialScaleTime = 0.3f;
		candy.animScale = Curve(0f, 0f, 1f, 0.2f);
		candy.scaleTime = 2f;
		candy.gameManager = gameManager;

		Child(scene, "FreeGiftManager").AddComponent<FreeGiftManager>();

		// -- Views ------------------------------------------------------------------------------------------
		GameObject ui = Child(scene, "UI");
		ViewManager viewManager = ui.AddComponent<ViewManager>();
		ButtonsController buttons = ui.AddComponent<ButtonsController>();

		GameObject gameplayObject = Child(ui, "GameplayView");
		GamePlayScreen gameplay = gameplayObject.AddComponent<GamePlayScreen>();
		gameplay.viewName = ViewManager.ViewNames.gameplay;
		gameplay.inGame = true;
		gameplay.nextDefaultView = ViewManager.ViewNames.score;
		ViewForkManager forkManager = gameplayObject.AddComponent<ViewForkManager>();
		gameManager.score = Label(gameplayObject, "ScoreLabel", "0");
		GameObject tutorialBox = Child(gameplayObject, "TutorialBox");
		Set(gameManager, "boxTutorial", tutorialBox.AddComponent<TweenPosition>());
		GameObject[] steps = {
			Label(tutorialBox, "TutorialText1", "Catch the lit fireballs").gameObject,
			Label(tutorialBox, "TutorialText2", "Touch the screen to slow down").gameObject,
			Label(tutorialBox, "TutorialText3", "Slow down to dodge the enemies").gameObject
		};
		foreach(GameObject step in steps) step.SetActive(false);
		Set(gameManager, "stepsText", steps);

		GameObject scoreObject = Child(ui, "ScoreView");
		ScoreView score = scoreObject.AddComponent<ScoreView>();
		score.viewName = ViewManager.ViewNames.score;
		score.nextDefaultView = ViewManager.ViewNames.gameplay;
		score.bestScore = Label(scoreObject, "BestScoreLabel", "");
		score.lastScore = Label(scoreObject, "LastScoreLabel", "");
		score.totalCoins = Label(scoreObject, "TotalCoinsLabel", "");
		score.newBestScoreLabel = Label(scoreObject, "NewBestScoreLabel", "NEW BEST!").gameObject;
		score.grantCoinsInitAClip = Clip("GrantCoinsInit");
		score.grantCoinsLoopAClip = Clip("GrantCoinsLoop");
		score.mediaMessage00 = new string[] { "I scored ", "My dragon caught " };
		score.mediaMessage01 = new string[] { " points!", " fireballs!" };
		score.gamesBetweenAds = 3;
		score.characters = new GameObject[12];
		for(int i = 0; i < 12; i++){
			score.characters[i] = Child(scoreObject, "Character" + i.ToString("00"));
			score.characters[i].AddComponent<SpriteRenderer>();
		}
		scoreObject.AddComponent<ViewInputController>().audioClip = Clip("Tap");
		Button(scoreObject, "ShareButton", score.ShareMedia);
		Button(scoreObject, "ShopButton", () => buttons.ActivateView(ViewManager.ViewNames.shop));

		GameObject shopObject = Child(ui, "ShopView");
		ShopView shop = shopObject.AddComponent<ShopView>();
		shop.viewName = ViewManager.ViewNames.shop;
		shop.nextDefaultView = ViewManager.ViewNames.score;
		shop.currentCoinsLabel = Label(shopObject, "CoinsLabel", "");
		shop.charactersPrice = new int[] { 0, 50, 100, 150, 200, 250, 300, 350, 400, 450, 500, 1000 };
		shop.charactersMoneyPrice = Label(shopObject, "MoneyPriceLabel", "");
		shop.charactersBlackSprite = new UI2DSprite[12];
		for(int i = 0; i < 12; i++){
			shop.charactersBlackSprite[i] = Child(shopObject, "BlackSprite" + i.ToString("00")).AddComponent<UI2DSprite>();
		}
		shop.coinPurchaseButton = Button(shopObject, "CoinPurchaseButton", shop.PurchaseCharacterWithGameCoins);
		shop.coinPurchaseLabel = Label(shopObject, "CoinPriceLabel", "");
		shop.purchaseColorButton_Disabled = Grey;
		shop.moneyPurchaseButton = Button(shopObject, "MoneyPurchaseButton", shop.TryPurchaseCharacterWithMoney);
		shop.playButton = Button(shopObject, "PlayButton", () => {
			shop.SelectCharacter();
			buttons.ActivateView(ViewManager.ViewNames.gameplay);
		});
		shop.unlockAllButton = Button(shopObject, "UnlockAllButton", shop.TryToUnlockAllCharacters);
		shop.removeAdsButton = Button(shopObject, "RemoveAdsButton", shop.TryToRemoveAds);
		shop.removeAdsButton2 = Button(shopObject, "RemoveAdsButton2", shop.TryToRemoveAds);
		shop.disabledButtons = Grey;
		shop.unlockCharacterAudio = Clip("UnlockCharacter");
		Button(shopObject, "BackButton", buttons.ActivateLastView);
		ViewInputController shopInput = shopObject.AddComponent<ViewInputController>();
		shopInput.audioClip = Clip("Back");
		shopInput.useBackButton = true;

		GameObject shopBannerObject = Child(ui, "ShopBannerView");
		ShopBannerView shopBanner = shopBannerObject.AddComponent<ShopBannerView>();
		shopBanner.viewName = ViewManager.ViewNames.shopBanner;
		shopBanner.nextDefaultView = ViewManager.ViewNames.shop;
		shopBanner.initAnim = Child(shopBannerObject, "Banner").AddComponent<TweenScale>();
		shopBannerObject.AddComponent<ViewInputController>().audioClip = Clip("Tap");

		GameObject boxObject = Child(ui, "SurpriseBoxView");
		SurpriseBoxView box = boxObject.AddComponent<SurpriseBoxView>();
		SurpriseBoxInput boxInput = boxObject.AddComponent<SurpriseBoxInput>();
		box.viewName = ViewManager.ViewNames.surpriseBox;
		box.nextDefaultView = ViewManager.ViewNames.score;
		box.totalCoins = Label(boxObject, "BoxTotalCoinsLabel", "");
		GameObject coinsGroup = Child(boxObject, "CoinsGroup");
		box.amountOfCoinsLabel = Label(coinsGroup, "AmountOfCoinsLabel", "");
		box.amountOfFreeCoins = new int[] { 10, 25, 50, 100 };
		box.probFreeCoins = new int[] { 0, 50, 80, 95 };
		box.freeCharIndex = 3;
		box.characterSprite = Child(boxObject, "CharacterSprite").AddComponent<UI2DSprite>();
		box.coinSprite = Child(boxObject, "CoinSprite").AddComponent<UI2DSprite>();
		box.charName = Label(boxObject, "CharNameLabel", "Dragon 4");
		box.grantCoinsInitAClip = Clip("GrantCoinsInit");
		box.grantCoinsLoopAClip = Clip("GrantCoinsLoop");
		GameObject giftBox = Child(boxObject, "GiftBox");
		boxInput.giftBoxanimator = giftBox.AddComponent<Animator>();
		boxInput.continueLabel = Label(boxObject, "ContinueLabel", "Tap to continue");
		boxInput.tapLabel = Label(boxObject, "TapLabel", "Tap to open");
		boxInput.congratzLabel_00 = Label(boxObject, "CongratzLabel00", "Congratulations!");
		boxInput.congratzLabel_01 = Label(boxObject, "CongratzLabel01", "You got");
		boxInput.coinsLabel = coinsGroup;
		SurpriseBoxEvent boxEvent = giftBox.AddComponent<SurpriseBoxEvent>();
		boxEvent.input = boxInput;
		boxEvent.view = box;
		boxEvent.openBoxAClip = Clip("OpenBox");
		boxEvent.labelsAClip = Clip("Labels");

		GameObject boxBannerObject = Child(ui, "SurpriseBoxBannerView");
		SurpriseBoxBannerView boxBanner = boxBannerObject.AddComponent<SurpriseBoxBannerView>();
		boxBanner.viewName = ViewManager.ViewNames.surpriseBoxBanner;
		boxBanner.nextDefaultView = ViewManager.ViewNames.surpriseBox;
		boxBanner.initAnim = Child(boxBannerObject, "Banner").AddComponent<TweenScale>();
		boxBannerObject.AddComponent<ViewInputController>().audioClip = Clip("Tap");

		viewManager.views = new View[] { gameplay, score, shop, shopBanner, box, boxBanner };

		// The fork options stay active, so BuyCharBannerFork finds the shop while it is still on.
		GameObject forks = Child(scene, "ForkOptions");
		GiftBannerFork giftFork = forks.AddComponent<GiftBannerFork>();
		giftFork.NextView = ViewManager.ViewNames.surpriseBoxBanner;
		BuyCharBannerFork buyFork = forks.AddComponent<BuyCharBannerFork>();
		buyFork.NextView = ViewManager.ViewNames.shopBanner;
		forkManager.differentForkOption = new ViewForkOption[] { giftFork, buyFork };

		return scene;
	}

	static SphereParameter Arc(float radius, float time){
		SphereParameter arc = new SphereParameter();
		arc.radius = radius;
		arc.time = time;
		return arc;
	}

	static LevelConfigurations.LevelStruct Level(Vector3 initialCenter, float offsetTime, params SphereParameter[] arcs){
		LevelConfigurations.LevelStruct level = new LevelConfigurations.LevelStruct();
		level.initialCenter = initialCenter;
		level.offsetTime = offsetTime;
		level.sphereParameters = arcs;
		return level;
	}

	static ParticleSystemScript Particles(GameObject scene, string name, ParticleSystemScript.KindSystem kind){
		GameObject go = Child(scene, name);
		go.AddComponent<ParticleSystem>();
		ParticleSystemScript particles = go.AddComponent<ParticleSystemScript>();
		particles.kindSystem = kind;
		particles.particleLifeTime = 4f;
		particles.numberParticles = 30;
		particles.initialParticleTime = 1f;
		particles.maxSize = 0.5f;
		particles.baseSize = 0.1f;
		particles.maxVel = 5f;
		particles.baseVel = 0.5f;
		particles.maxColor = new Color[] { Color.white, new Color(1f, 0.6f, 0.1f, 1f) };
		particles.baseColor = new Color(1f, 1f, 1f, 0.3f);
		particles.baseRot = 10f;
		particles.maxRot = 90f;
		particles.animSizeLifeTime = Curve(0f, 1f, 1f, 0f);
		particles.animVel = Curve(0f, 0f, 1f, 1f);
		particles.attractorFactor = 20f;
		particles.decreaseVelFactor = 0.98f;
		particles.margins = new Vector4(-8f, 8f, -12f, 12f);
		return particles;
	}

	// Lit for activeTime after a transition, unlit for the transition back and deactiveTime.
	static GameObject FireballPrefab(){
		GameObject prefab = Host.Prefab(new GameObject("Fireball"));
		Fireball fireball = prefab.AddComponent<Fireball>();
		fireball.particles = prefab.AddComponent<ParticleSystem>();
		prefab.AddComponent<BoxCollider>();
		fireball.fireMesh = Flame(Child(prefab, "Flame"), FireMesh.FlameType.Fireball);
		fireball.maxWidth = 0.1f;
		fireball.activeTime = 2f;
		fireball.transitionTime = 0.5f;
		fireball.deactiveTime = 0.5f;
		fireball.maxVel = 1f;
		GameObject ball = Child(prefab, "Ball");
		ball.AddComponent<SpriteRenderer>();
		fireball.ballTransform = ball.transform;
		fireball.animWidth = Curve(0f, 0f, 1f, 1f);
		fireball.animVel = Curve(0f, 0f, 1f, 1f);
		fireball.animSizeBall = Curve(0f, 0f, 1f, 1f);
		return prefab;
	}

	static GameObject ChangeCirclePrefab(){
		GameObject prefab = Host.Prefab(new GameObject("ChangeCircle"));
		Renderer(prefab, "Circle");
		CircleScript circle = prefab.AddComponent<CircleScript>();
		circle.animTime = 1f;
		circle.maxScale = 3f;
		return prefab;
	}

	// The enemy comes to the curve and waits there, so the head meets it unless the dragon is slowed.
	static GameObject EnemyPrefab(){
		GameObject prefab = Host.Prefab(new GameObject("Enemy"));
		GameObject body = Child(prefab, "EnemyBody");
		Enemy enemy = body.AddComponent<Enemy>();
		body.AddComponent<BoxCollider>();
		enemy.vel = 90f;
		enemy.currentRotation = new Vector3(0f, 0f, 1f);
		enemy.animScale = Curve(0f, 0f, 1f, 1f);
		enemy.animMove = Curve(0f, 0f, 0.5f, 0.5f, 1f, 0.5f);
		enemy.animScaleTime = 0.3f;
		enemy.initialScale = 1f;
		enemy.enemyBackwards = Clip("EnemyBackwards");
		MeshRenderer enemyRenderer = Renderer(Child(body, "EnemySprite"), "Enemy");
		GameObject rails = Child(prefab, "EnemyRails");
		Renderer(rails, "Rails");
		EnemyRails enemyRails = rails.AddComponent<EnemyRails>();
		enemyRails.animWidth = Curve(0f, 0f, 0.5f, 1f, 1f, 0f);
		enemyRails.enemyRenderer = enemyRenderer;
		return prefab;
	}
}
