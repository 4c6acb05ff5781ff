using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FAnalytics;

// View - Game Over
public class ScoreView : View 
{
	// -- INSPECTOR VARIABLES -------------------------------------------------------------------------------------------

	[Header("Propiedades de Score View") ]
	public UILabel bestScore;
	public UILabel lastScore;
	public UILabel totalCoins;
	public GameObject newBestScoreLabel;

	[Header("Audio de adquirir monedas") ]
	public AudioClip grantCoinsInitAClip;
	public AudioClip grantCoinsLoopAClip;

	[Header("Share media") ]
	public string[] mediaMessage00;
	public string[] mediaMessage01;
	public int gamesBetweenAds;

	public GameObject[] characters;

	// -- PRIVATE VARIABLES ---------------------------------------------------------------------------------------------
	AudioSource loopCoins;

	private int currentGamesPlayed;

	// -- PUBLIC FUNCTIONS ----------------------------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		// Nos suscribimos a los delegados necesarios
		NotificationCenter.defaultCenter.addListener( OnScoreLoadedFromGameCenter, NotificationTypes.onscoreloaded );

		currentGamesPlayed = 0;
	}

	// -------------------------------------------
	// My code
	public override void OnDisable()
	{
		base.OnDisable();
		if( AppEventHandler.isiOSorAndroid && GameDataSingleton.GetInstance.AreAdsRemoved == 0)
		{
			AlleTro.Bridge.fetchHZInterstitialAd("dead");
			AlleTro.Bridge.fetchHZIncentivizedAd("x2");
		}

		// Destruimos al audio al terminar de añadir todo el dinero

		if (loopCoins != null)
		{
			// We lower the volume before destroy
			loopCoins.volume = 0.4f;
			DestroyImmediate(loopCoins.gameObject);
		}
	}

	// -------------------------------------------
	// My code
	public override void OnEnable()
	{
		base.OnEnable();

		newBestScoreLabel.SetActive(false);
		// Comprobamos si tenemos un nuevo record
		if( GameDataSingleton.GetInstance.LastScore > GameDataSingleton.GetInstance.BestScore)
		{
			newBestScoreLabel.SetActive(true);
			GameDataSingleton.GetInstance.BestScore = GameDataSingleton.GetInstance.LastScore;
		}
			
		bestScore.text = "BEST:   " + GameDataSingleton.GetInstance.BestScore.ToString();
		lastScore.text = GameDataSingleton.GetInstance.LastScore.ToString();

		// Debido a un bug en el start de cada escena, seteamos el valor de totalCoins
		// en el OnEnable de este mismo elemento
		CheckIfRefreshCoins();

		// Si hemos terminado gamesBetweenAds partidas, abrimos el interstititial
		if ( currentGamesPlayed != 0
		    && currentGamesPlayed != GameDataSingleton.GetInstance.TotalGamesPlayed
		    && GameDataSingleton.GetInstance.TotalGamesPlayed > 0 
		    && GameDataSingleton.GetInstance.TotalGamesPlayed % gamesBetweenAds == 0
		    && GameDataSingleton.GetInstance.AreAdsRemoved == 0) {
			
			AlleTro.Bridge.showHZInterstitialAd("dead");
		}
			
		FAnalytics.MonoSingleton<Flurry>.Instance.LogEvent("Game Over");

		// Ajustamos el activeSelf de cada personaje
		for (int i = 0; i < 12; i++) {
			if (i == GameDataSingleton.GetInstance.SelectedCharacter) {
				characters[i].SetActive(true);
			}
			else {
				characters[i].SetActive(false);
			}
		}

		currentGamesPlayed = GameDataSingleton.GetInstance.TotalGamesPlayed;
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape)) {
			// We prompt a dialog to quit
			AlleTro.Dialog dialog = AlleTro.Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
			dialog.OnComplete += OnQuitDialogComplete;
		}
	}
		
	// -- I/O FUNCTIONS -------------------------------------------------------------------------------------------------

	// -------------------------------------------
	// My code
	public void AddCoins( int coinsAmount ){
		StopAllCoroutines();
		StartCoroutine( AddCoinsToGUI(coinsAmount) );
	}

	// -------------------------------------------
	// My code
	private void CheckIfRefreshCoins(){

		// Estamos actualizando el texto en función de si jugamos o no
		// y de si hemos ganado o no monedas en la última partida
		if ( ViewManager.LastView != null
		    && ViewManager.LastView.viewName == ViewManager.ViewNames.gameplay 
		    && currentGamesPlayed > 0
		    && GameDataSingleton.GetInstance.LastGameCurrency > 0 ) {

			StartCoroutine( AddCoinsToGUI( GameDataSingleton.GetInstance.LastGameCurrency) );
		} 
		else  {
			totalCoins.text = GameDataSingleton.GetInstance.TotalCurrency.ToString();
		}
	}

	// -------------------------------------------
	// My code
	IEnumerator AddCoinsToGUI( int coinsAmount ){

		float finishCoins = GameDataSingleton.GetInstance.TotalCurrency;
		float startCoins = finishCoins - coinsAmount;

		// Playing init sound
		GameDataSingleton.GetInstance.audioManager.Play(grantCoinsInitAClip, Vector2.zero, false);

		// A count that AddCoins stopped before its end leaves its loop sound playing
		if (loopCoins != null)
		{
			Destroy(loopCoins.gameObject);
		}
		loopCoins = null;

		while(startCoins + 1f < GameDataSingleton.GetInstance.TotalCurrency ){

			if( loopCoins == null ){
				// Playing the loop coins
				loopCoins = GameDataSingleton.GetInstance.audioManager.Play(grantCoinsLoopAClip, Vector2.zero, true);
			}

			startCoins = Mathf.Lerp( startCoins, finishCoins, Time.deltaTime * 3 );
			totalCoins.text = ((int) startCoins).ToString();
			yield return new WaitForEndOfFrame();
		}

		totalCoins.text = GameDataSingleton.GetInstance.TotalCurrency.ToString();

		// Destruimos al audio al terminar de añadir todo el dinero
		if (loopCoins != null)
		{
			// We lower the volume before destroy
			loopCoins.volume = 0.5f;
			DestroyObject(loopCoins.gameObject, 0.2f);
		}
	}

	public void ShareMedia()
	{
		int index = Random.Range(0, mediaMessage00.Length);
		AlleTro.Bridge.startShareIntent(string.Empty, mediaMessage00[index] + GameDataSingleton.GetInstance.LastScore.ToString() + mediaMessage01[index]);
	}

	private void OnQuitDialogComplete(bool result)
	{
		if (result)
		{
			Application.Quit();
		}

	}

	// -------------------------------------------
	// Al terminar de hacer el Load del GameCenter
	private void OnScoreLoadedFromGameCenter(Notification note)
	{
		bestScore.text = GameDataSingleton.GetInstance.BestScore.ToString();
		lastScore.text = GameDataSingleton.GetInstance.LastScore.ToString();
	}
}
