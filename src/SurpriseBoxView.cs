using UnityEngine;
using System.Collections;

/// <summary>
/// On enable it picks the reward: a character when FreeGiftIndex is 0, otherwise one coin amount.
/// AddCoins grants it.
/// </summary>
public class SurpriseBoxView : View {

	public UILabel totalCoins;
	SurpriseBoxInput inputController;

	// propiedades para monedas
	public UILabel amountOfCoinsLabel;
	public int[] amountOfFreeCoins;
	public int[] probFreeCoins;
	int amountSelected;

	[Space(20)]
	public int freeCharIndex;
	public UI2DSprite characterSprite;
	public UI2DSprite coinSprite;
	public UILabel charName;
	bool grantingChar;

	[Header("Audio de adquirir monedas")]
	public AudioClip grantCoinsInitAClip;
	public AudioClip grantCoinsLoopAClip;
	AudioSource loopCoins;

	protected override void Awake(){
		base.Awake();
		inputController = GetComponent<SurpriseBoxInput>(); // input script

		// variables de monedas
		amountSelected = 0;
	}

	/// <summary>
	/// Destroying the loop source stops the coin sound if the view closes mid-count.
	/// StopAllCoroutines ends the count itself.
	/// </summary>
	public override void OnDisable(){ // reset de valores al salir de la vista. Habilitado pues esta vista se activa y desactiva
		base.OnDisable();
		inputController.enabled = false;
		totalCoins.text = GameDataSingleton.GetInstance.TotalCurrency.ToString();
		if(loopCoins != null){
			loopCoins.volume = 0.5f;
			DestroyImmediate (loopCoins.gameObject);
		}
		StopAllCoroutines ();
	}

	public override void OnEnable(){
		base.OnEnable();
		inputController.enabled = true;
		// Coins are rolled only when no character is granted, so amountSelected keeps its last
		// value on the character path.
		if (!GrantCharacter()) {
			CalculateAmountOfFreeCoins();
		}
		totalCoins.text = GameDataSingleton.GetInstance.TotalCurrency.ToString();
	}

	/// <summary>
	/// Only gift index 0 grants the character. This also sets grantingChar, which AddCoins reads to
	/// choose its branch.
	/// </summary>
	bool GrantCharacter(){
		if (GameDataSingleton.GetInstance.FreeGiftIndex == 0) {
			grantingChar = true;
			amountOfCoinsLabel.text = string.Empty;
			coinSprite.enabled = false;
			characterSprite.enabled = true;
			charName.enabled = true;
			return true;
		} else {
			charName.enabled = false;
			grantingChar = false;
			characterSprite.enabled = false;
			coinSprite.enabled = true;
			return false;
		}
	}

	/// <summary>
	/// probFreeCoins holds ascending thresholds, and amountOfFreeCoins must be at least as long.
	/// Random.Range excludes 100, so rolls are 0 to 99. With thresholds {0,60,90}, a roll of 75
	/// gives index 1. A roll equal to a threshold, or at or above the last one, matches no range
	/// and takes the last index.
	/// </summary>
	void CalculateAmountOfFreeCoins(){
		int random = Random.Range(0, 100);

		// random crawler
		amountSelected = -1;
		for(int r = 0; r < probFreeCoins.Length - 1; r ++){ // cada uno de las probabilidades menos la ultima
			if(random > probFreeCoins[r] && random < probFreeCoins[r + 1] ){ // si el número random esta en el rango...
				amountSelected = r; // selecciona la cantidad con este index
				break; // y termina la iteración
			}
		}
		// reasigna un número default
		if(amountSelected == -1){
			amountSelected = probFreeCoins.Length - 1;
		}		

		amountOfCoinsLabel.text = amountOfFreeCoins[amountSelected].ToString();
	}

	IEnumerator AddCoinsToGUI(int coinsAmount){
		// TotalCurrency has already been raised by the caller, so the count starts coinsAmount
		// below it.
		float finishCoins = GameDataSingleton.GetInstance.TotalCurrency;
		float startCoins = finishCoins - coinsAmount;

		GameDataSingleton.GetInstance.audioManager.Play(grantCoinsInitAClip, Vector2.zero, false); // random coin sound

		// inicio de sonido loop de monedas
		loopCoins = null;

		// Each frame closes about deltaTime*3 of the remaining gap. The loop stops within one coin
		// of the total, and the label is then set exactly.
		while((startCoins + 1) < GameDataSingleton.GetInstance.TotalCurrency){ // hasta que termine de sumar el total de monedas
			if(loopCoins == null) // si el loop está vacío...
				loopCoins = GameDataSingleton.GetInstance.audioManager.Play(grantCoinsLoopAClip, Vector2.zero, true); // ...inicia el loop de reproducción de monedas

			startCoins = Mathf.Lerp(startCoins, finishCoins, Time.deltaTime * 3);
			totalCoins.text = ((int)startCoins).ToString();
			yield return new WaitForEndOfFrame();
		}
		totalCoins.text = GameDataSingleton.GetInstance.TotalCurrency.ToString();

		if(loopCoins != null){			
			loopCoins.volume = 0.5f;
			Destroy (loopCoins.gameObject, 0.2f);
		}
	}

	public void AddCoins(){
			// Advanced on every grant, so the next enable takes the coin path.
			GameDataSingleton.GetInstance.FreeGiftIndex ++; // número de regalo diario entregado

			if(grantingChar){ // caso en que se otorgará un personaje
				// A freeCharIndex outside 1 to 11 grants nothing, but the gift index still
				// advances and data is saved.
				switch(freeCharIndex){ // cada caso que determina que caracter será asigando
					case 1:
						GameDataSingleton.GetInstance.Char01InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter01 = 1;
						break;
					case 2:
						GameDataSingleton.GetInstance.Char02InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter02 = 1;
						break;
					case 3:
						GameDataSingleton.GetInstance.Char03InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter03 = 1;
						break;
					case 4:
						GameDataSingleton.GetInstance.Char04InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter04 = 1;
						break;
					case 5:
						GameDataSingleton.GetInstance.Char05InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter05 = 1;
						break;
					case 6:
						GameDataSingleton.GetInstance.Char06InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter06 = 1;
						break;
					case 7:
						GameDataSingleton.GetInstance.Char07InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter07 = 1;
						break;
					case 8:
						GameDataSingleton.GetInstance.Char08InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter08 = 1;
						break;
					case 9:
						GameDataSingleton.GetInstance.Char09InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter09 = 1;
						break;
					case 10:
						GameDataSingleton.GetInstance.Char10InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter10 = 1;
						break;
					case 11:
						GameDataSingleton.GetInstance.Char11InGamePurchased = 1;
						GameDataSingleton.GetInstance.HaveCharacter11 = 1;
						break;
				}
			}else{ // caso general
				// agregar monedas
				GameDataSingleton.GetInstance.TotalCurrency += amountOfFreeCoins[amountSelected];
				StartCoroutine(AddCoinsToGUI(amountOfFreeCoins[amountSelected]));
			}

			// guardado de datos general
			GameDataSingleton.GetInstance.SaveData();
	}
}
