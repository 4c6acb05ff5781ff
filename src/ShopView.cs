/*
 * Runs the character shop screen from the values held in GameDataSingleton: ownership flags, coin
 * total and the ads flag. Those values drive the play and buy buttons, the silhouette sprites, and
 * the unlock-all and remove-ads buttons. Update checks FocusedCharacter every frame and refreshes
 * the buttons when it changes. On iOS or Android, purchases only set PlayerBuying and send a store
 * request through AlleTro.Bridge. Elsewhere, the matching Unlock or RemoveAds method runs at once.
 * Each Unlock, Refund or RemoveAds method writes its flags, refreshes what it touches and then
 * calls SaveData. Awake stores this instance in GameDataSingleton.shopView.
 */
using UnityEngine;

// View - Shop
public class ShopView : View 
{
	
	// -- INSPECTOR VARIABLES -------------------------------------------------------------------------------------------
	
	[Header("Propiedades de DropDownView") ]
	public UILabel currentCoinsLabel;

	// Precios en coins de los personajes
	[Header("Precio de los personajes")]
	public int[] charactersPrice;
	/// <summary>
	/// Shows the store price that GetPrice returns for focusedChar.
	/// </summary>
	public UILabel charactersMoneyPrice;
	/// <summary>
	/// Local copy of GameDataSingleton.FocusedCharacter. It indexes charactersPrice, picks the
	/// ownership flag, and lets Update detect a change of focus.
	/// </summary>
	private int focusedChar;

	// Sprite negro de los personajes que se pueden comprar
	[Header("Sprite negro de los personajes")]
	public UI2DSprite[] charactersBlackSprite;

	// Botones de compra y precio
	[Header("Botones de las compras")]
	public UIButton coinPurchaseButton;
	/// <summary>
	/// Shows charactersPrice[focusedChar] while the focused character is not owned.
	/// </summary>
	public UILabel coinPurchaseLabel;
	/// <summary>
	/// Default colour given to coinPurchaseButton by DisableCharacter when the coin total is below
	/// the price.
	/// </summary>
	public Color purchaseColorButton_Disabled;
	/// <summary>
	/// Shown together with the coin button only while the focused character is not owned.
	/// </summary>
	public UIButton moneyPurchaseButton;
	/// <summary>
	/// Shown only while the focused character is owned.
	/// </summary>
	public UIButton playButton;

	// Botones de unlocAll y removeAds
	[Header("Botones unlockAll & removeAds")]
	public UIButton unlockAllButton;
	/// <summary>
	/// Disabled and recoloured by IsRemoveAdsPurchased together with removeAdsButton2.
	/// </summary>
	public UIButton removeAdsButton;
	/// <summary>
	/// Takes its enabled colour from removeAdsButton's hover colour, not from its own.
	/// </summary>
	public UIButton removeAdsButton2;
	/// <summary>
	/// Colour used for the unlock-all and remove-ads buttons once their purchase is recorded.
	/// </summary>
	public Color disabledButtons;

	// Audio de los botones
	[Header("Buttons audio")]
	public AudioClip unlockCharacterAudio;

	/// <summary>
	/// Built once in Awake, so every SelectCharacter call posts the same instance.
	/// </summary>
	Notification OnCharacterSelected;

	protected override void Awake()
	{
		base.Awake();

		// Seteamos esta valor aquí porque estamos convencidos de que es parte del prefab de la escena, y no
		// es compartido entre diferentes Views, si no, estaríamos jodidos
		GameDataSingleton.GetInstance.shopView = this;
		// Must exist before SelectCharacter runs, because it is posted without a null check.
		OnCharacterSelected = new Notification(NotificationTypes.oncharacterselected);
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}
	
	/// <summary>
	/// Refreshes everything from saved data each time the shop opens, so purchases made while it
	/// was hidden show up.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();

		// Sprites come first because they only read ownership flags and do not depend on focus.
		UpdateBlackSprites();

		// Resets to character 0 so the buttons are computed for it first. If FocusedCharacter is
		// something else, Update sees the mismatch on the next frame and recomputes.
		focusedChar = 0;

		CheckIfCharEnabled();
		CheckIfDisableUnlockAll();
		// Restores the remove-ads buttons from AreAdsRemoved, which can change outside this view.
		IsRemoveAdsPurchased();

		// Shows the saved total directly, with no counting animation.
		currentCoinsLabel.text = GameDataSingleton.GetInstance.TotalCurrency.ToString();
	}

	void Update()
	{
		// Only reacts to a change. Each change calls GetPrice, which can call loadStore again
		// while the store is not ready.
		if (focusedChar != GameDataSingleton.GetInstance.FocusedCharacter) {
			focusedChar = GameDataSingleton.GetInstance.FocusedCharacter;
			CheckIfCharEnabled();
		}
	}

	// -- PUBLIC FUNCTIONS ----------------------------------------------------------------------------------------------
	public void SetDisabledButtonColor(Color newColor){
		// Only stores the colours. Buttons already drawn keep their old colour until the next
		// refresh.
		purchaseColorButton_Disabled = newColor;
		disabledButtons = newColor;
	}

	/// <summary>
	/// On device, with the store loaded and connected, returns the localized price of the product
	/// for indexes 1 to 11. If the store is not ready, it asks it to load and returns "---". Off
	/// device it returns "Editor". For example, index 5 on a connected device gives the price of
	/// AppData Character05.
	/// </summary>
	public string GetPrice(int indexCharacter){
		if( AppEventHandler.isiOSorAndroid ){
			if ( AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected){
				switch(indexCharacter){
					case 1: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character01);
					case 2: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character02);
					case 3: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character03);
					case 4: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character04);
					case 5: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character05);
					case 6: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character06);
					case 7: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character07);
					case 8: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character08);
					case 9: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character09);
					case 10: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character10);
					case 11: return AlleTro.Bridge.getProductLocalizedPrice(AppData.GetInstance.Character11);
					// Reached for index 0 and for any value outside 1 to 11.
					default: return "XXX";
				}
			} else {
				// Starts loading the store but does not wait. The label keeps "---" until
				// CheckIfCharEnabled runs again after the store is ready.
				AlleTro.Bridge.loadStore();
				return "---";
			}
		} else {
			// Non-mobile builds never query the store.
			return "Editor";
		}
	}

	// -------------------------------------------
	// My code
	public void SelectCharacter(){
		
		// Guardamos el personaje
		GameDataSingleton.GetInstance.SelectedCharacter = GameDataSingleton.GetInstance.FocusedCharacter;

		// Otros módulos necesitan que informemos del personaje que queremos en cada ciclo
		NotificationCenter.defaultCenter.postNotification( OnCharacterSelected );

		// Checkeamos si podemos habilitar el personaje en el contexto de la View
		CheckIfCharEnabled();
	}

	// -------------------------------------------
	// My code
	public void PurchaseCharacterWithGameCoins(){
		
		// Primero activamos el personaje comprado
		switch (GameDataSingleton.GetInstance.FocusedCharacter){
		// Marks the focused character as owned and records that it was bought with coins. Only
		// indexes 1 to 11 set flags. No coin check is made here; the only gate shown is
		// DisableCharacter disabling the coin button when the total is below the price.
		case 1: GameDataSingleton.GetInstance.HaveCharacter01 = 1; GameDataSingleton.GetInstance.Char01InGamePurchased = 1; break;
		case 2: GameDataSingleton.GetInstance.HaveCharacter02 = 1; GameDataSingleton.GetInstance.Char02InGamePurchased = 1; break;
		case 3: GameDataSingleton.GetInstance.HaveCharacter03 = 1; GameDataSingleton.GetInstance.Char03InGamePurchased = 1; break;
		case 4: GameDataSingleton.GetInstance.HaveCharacter04 = 1; GameDataSingleton.GetInstance.Char04InGamePurchased = 1; break;
		case 5: GameDataSingleton.GetInstance.HaveCharacter05 = 1; GameDataSingleton.GetInstance.Char05InGamePurchased = 1; break;
		case 6: GameDataSingleton.GetInstance.HaveCharacter06 = 1; GameDataSingleton.GetInstance.Char06InGamePurchased = 1; break;
		case 7: GameDataSingleton.GetInstance.HaveCharacter07 = 1; GameDataSingleton.GetInstance.Char07InGamePurchased = 1; break;
		case 8: GameDataSingleton.GetInstance.HaveCharacter08 = 1; GameDataSingleton.GetInstance.Char08InGamePurchased = 1; break;
		case 9: GameDataSingleton.GetInstance.HaveCharacter09 = 1; GameDataSingleton.GetInstance.Char09InGamePurchased = 1; break;
		case 10: GameDataSingleton.GetInstance.HaveCharacter10 = 1; GameDataSingleton.GetInstance.Char10InGamePurchased = 1; break;
		case 11: GameDataSingleton.GetInstance.HaveCharacter11 = 1; GameDataSingleton.GetInstance.Char11InGamePurchased = 1; break;
		}
		// The character is now owned, so CheckIfCharEnabled takes the EnableCharacter path. That
		// path never reads the coin total, so running it before the deduction is harmless.
		UpdateBlackSprites();
		CheckIfCharEnabled();

		// Buying the last missing character this way also disables the unlock-all button.
		CheckIfDisableUnlockAll();

		// Descontamos el gasto en coins
		GameDataSingleton.GetInstance.TotalCurrency -= charactersPrice[GameDataSingleton.GetInstance.FocusedCharacter];
		// For example, a total of 500 with a price of 300 leaves 200 on the label.
		currentCoinsLabel.text = GameDataSingleton.GetInstance.TotalCurrency.ToString();

		// Finalmente desbloqueamos la skin de la forma normal, con lo que guardamos la data y reproducimos
		// el correspondienet audio de compra
		GameDataSingleton.GetInstance.audioManager.Play(unlockCharacterAudio, Vector3.zero, false);
		// Saves the new ownership flags and the reduced coin total together.
		GameDataSingleton.GetInstance.SaveData();
	}

	// -------------------------------------------
	// My code
	private void CheckIfCharEnabled(){
		// The price label is refreshed even for owned characters, although only the buy path shows
		// it.
		charactersMoneyPrice.text = GetPrice(focusedChar);

		// A focusedChar outside 0 to 11 matches no case, so the buttons keep their previous state.
		switch (focusedChar) {
		case 0: if(GameDataSingleton.GetInstance.HaveCharacter00 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 1: if(GameDataSingleton.GetInstance.HaveCharacter01 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 2: if(GameDataSingleton.GetInstance.HaveCharacter02 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 3: if(GameDataSingleton.GetInstance.HaveCharacter03 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 4: if(GameDataSingleton.GetInstance.HaveCharacter04 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 5: if(GameDataSingleton.GetInstance.HaveCharacter05 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 6: if(GameDataSingleton.GetInstance.HaveCharacter06 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 7: if(GameDataSingleton.GetInstance.HaveCharacter07 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 8: if(GameDataSingleton.GetInstance.HaveCharacter08 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 9: if(GameDataSingleton.GetInstance.HaveCharacter09 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 10: if(GameDataSingleton.GetInstance.HaveCharacter10 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		case 11: if(GameDataSingleton.GetInstance.HaveCharacter11 == 1){ EnableCharacter(); } else{ DisableCharacter(); } break;
		}
	}

	// -------------------------------------------
	// My code
	private void EnableCharacter(){
		// Owned characters can only be played. Both purchase buttons are hidden.
		playButton.gameObject.SetActive(true);

		coinPurchaseButton.gameObject.SetActive(false);
		moneyPurchaseButton.gameObject.SetActive(false);
	}

	// -------------------------------------------
	// My code
	private void DisableCharacter(){
		// The coin button is active only when the total is at least the price; an equal amount
		// counts as enough. For example, a total of 250 against a price of 300 gives the disabled
		// colour and a disabled button. When enabled, the button uses its own hover colour as its
		// default colour.
		if( GameDataSingleton.GetInstance.TotalCurrency >= charactersPrice[focusedChar] ) {
			coinPurchaseButton.defaultColor = coinPurchaseButton.hover;
			coinPurchaseButton.enabled = true;
		} else {
			coinPurchaseButton.defaultColor = purchaseColorButton_Disabled;
			coinPurchaseButton.enabled = false;
		}

		// Shows the coin price whether or not the player can afford it.
		coinPurchaseLabel.text = charactersPrice[focusedChar].ToString();

		coinPurchaseButton.gameObject.SetActive(true);
		// The real-money button is shown without any affordability check.
		moneyPurchaseButton.gameObject.SetActive(true);

		// Play is hidden until the focused character is owned.
		playButton.gameObject.SetActive(false);
	}

	// -------------------------------------------
	// My code
	private void UpdateBlackSprites(){
		// The loop runs to the array length, and only indexes 0 to 11 have a case. A sprite is
		// enabled, showing the black silhouette, exactly when its character is not owned.
		for (int i = 0; i < charactersBlackSprite.Length; i++) {
			switch(i){
			case 0: if( GameDataSingleton.GetInstance.HaveCharacter00 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 1: if( GameDataSingleton.GetInstance.HaveCharacter01 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 2: if( GameDataSingleton.GetInstance.HaveCharacter02 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 3: if( GameDataSingleton.GetInstance.HaveCharacter03 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 4: if( GameDataSingleton.GetInstance.HaveCharacter04 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 5: if( GameDataSingleton.GetInstance.HaveCharacter05 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 6: if( GameDataSingleton.GetInstance.HaveCharacter06 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 7: if( GameDataSingleton.GetInstance.HaveCharacter07 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 8: if( GameDataSingleton.GetInstance.HaveCharacter08 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 9: if( GameDataSingleton.GetInstance.HaveCharacter09 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 10: if( GameDataSingleton.GetInstance.HaveCharacter10 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			case 11: if( GameDataSingleton.GetInstance.HaveCharacter11 == 1){ charactersBlackSprite[i].enabled = false; } else { charactersBlackSprite[i].enabled = true; } break;
			}
		}
	}

	// -------------------------------------------
	// My code
	public void UnlockCharacter(int characterNumber){
		
		// Primero activamos el personaje comprado
		switch (characterNumber){
		// Sets ownership only. It does not change Char..InGamePurchased or the coin total. Index 0
		// matches no case but still refreshes and saves.
		case 1: GameDataSingleton.GetInstance.HaveCharacter01 = 1; break;
		case 2: GameDataSingleton.GetInstance.HaveCharacter02 = 1; break;
		case 3: GameDataSingleton.GetInstance.HaveCharacter03 = 1; break;
		case 4: GameDataSingleton.GetInstance.HaveCharacter04 = 1; break;
		case 5: GameDataSingleton.GetInstance.HaveCharacter05 = 1; break;
		case 6: GameDataSingleton.GetInstance.HaveCharacter06 = 1; break;
		case 7: GameDataSingleton.GetInstance.HaveCharacter07 = 1; break;
		case 8: GameDataSingleton.GetInstance.HaveCharacter08 = 1; break;
		case 9: GameDataSingleton.GetInstance.HaveCharacter09 = 1; break;
		case 10: GameDataSingleton.GetInstance.HaveCharacter10 = 1; break;
		case 11: GameDataSingleton.GetInstance.HaveCharacter11 = 1; break;
		}

		// Actualizamos las imagenes de fondo del front de la tienda
		UpdateBlackSprites();

		// Una vez registrado el sprite, volvemos a ejecutar el código de habilitación de personaje
		CheckIfCharEnabled();
		// Unlocking the last missing character here also disables the unlock-all button.
		CheckIfDisableUnlockAll();

		// Añadimos audio
		GameDataSingleton.GetInstance.audioManager.Play(unlockCharacterAudio, Vector3.zero, false);

		// Guardamos la data
		GameDataSingleton.GetInstance.SaveData();
	}

	// -------------------------------------------
	// My code
	public void RefundCharacter(int characterNumber){
		
		// Clears only the HaveCharacter flag. Char..InGamePurchased and AllCharsUnlocked are left
		// as they were.
		Debug.Log("Estamos haciendo un refund del character: " + characterNumber);
		// Primero desactivamos el personaje devuelto
		switch (characterNumber){
		case 1: GameDataSingleton.GetInstance.HaveCharacter01 = 0; break;
		case 2: GameDataSingleton.GetInstance.HaveCharacter02 = 0; break;
		case 3: GameDataSingleton.GetInstance.HaveCharacter03 = 0; break;
		case 4: GameDataSingleton.GetInstance.HaveCharacter04 = 0; break;
		case 5: GameDataSingleton.GetInstance.HaveCharacter05 = 0; break;
		case 6: GameDataSingleton.GetInstance.HaveCharacter06 = 0; break;
		case 7: GameDataSingleton.GetInstance.HaveCharacter07 = 0; break;
		case 8: GameDataSingleton.GetInstance.HaveCharacter08 = 0; break;
		case 9: GameDataSingleton.GetInstance.HaveCharacter09 = 0; break;
		case 10: GameDataSingleton.GetInstance.HaveCharacter10 = 0; break;
		case 11: GameDataSingleton.GetInstance.HaveCharacter11 = 0; break;
		}

		// Actualizamos las imagenes de fondo del front de la tienda
		UpdateBlackSprites();

		// Una vez registrado el sprite, volvemos a ejecutar el código de habilitación de personaje
		CheckIfCharEnabled();
		// Re-enables unlock-all unless AllCharsUnlocked is still 1.
		CheckIfDisableUnlockAll();

		// Guardamos la data
		GameDataSingleton.GetInstance.SaveData();
	}

	// -------------------------------------------
	// My code
	public void TryPurchaseCharacterWithMoney(){

		// On device this only starts a store request; nothing is unlocked here. Off device the
		// focused character is unlocked at once, with no payment.
		if(AppEventHandler.isiOSorAndroid){
			CharacterBuyRequest(GameDataSingleton.GetInstance.FocusedCharacter);
		} else {
			UnlockCharacter(GameDataSingleton.GetInstance.FocusedCharacter);
		}

	}

	// -------------------------------------------
	// My code
	private void CharacterBuyRequest(int characterNumber){
		// PlayerBuying is set before the request and is set even when characterNumber matches no
		// product, such as 0.
		GameDataSingleton.GetInstance.PlayerBuying = true;

		switch (characterNumber){
		case 1: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character01); break;
		case 2: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character02); break;
		case 3: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character03); break;
		case 4: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character04); break;
		case 5: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character05); break;
		case 6: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character06); break;
		case 7: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character07); break;
		case 8: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character08); break;
		case 9: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character09); break;
		case 10: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character10); break;
		case 11: AlleTro.Bridge.buyProduct(AppData.GetInstance.Character11); break;
		}
	}

	// -------------------------------------------
	// My code
	public void TryToUnlockAllCharacters(){

		// Same split as TryPurchaseCharacterWithMoney: on device a store request with PlayerBuying
		// set, otherwise an immediate unlock.
		if(AppEventHandler.isiOSorAndroid){
			GameDataSingleton.GetInstance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct(AppData.GetInstance.UnlockAll);
		} else {
			UnlockAllCharacters();
		}
	}

	// -------------------------------------------
	// My code
	public void UnlockAllCharacters(){

		// Desbloqueamos todas las bools de todos los personajes
		GameDataSingleton.GetInstance.AllCharsUnlocked = 1;
		// Sets characters 1 to 11 together with AllCharsUnlocked. HaveCharacter00 is not touched.
		GameDataSingleton.GetInstance.HaveCharacter01 = 1;
		GameDataSingleton.GetInstance.HaveCharacter02 = 1;
		GameDataSingleton.GetInstance.HaveCharacter03 = 1;
		GameDataSingleton.GetInstance.HaveCharacter04 = 1;
		GameDataSingleton.GetInstance.HaveCharacter05 = 1;
		GameDataSingleton.GetInstance.HaveCharacter06 = 1;
		GameDataSingleton.GetInstance.HaveCharacter07 = 1;
		GameDataSingleton.GetInstance.HaveCharacter08 = 1;
		GameDataSingleton.GetInstance.HaveCharacter09 = 1;
		GameDataSingleton.GetInstance.HaveCharacter10 = 1;
		GameDataSingleton.GetInstance.HaveCharacter11 = 1;

		// Actualizamos las imagenes de fondo del front de la tienda
		UpdateBlackSprites();

		// Una vez registrado el sprite, volvemos a ejecutar el código de habilitación de personaje
		CheckIfCharEnabled();
		// Uses IsUnlockAllPurchased, which reads only AllCharsUnlocked. That flag is already 1 at
		// this point, so the button is disabled.
		IsUnlockAllPurchased();

		// Añadimos audio
		GameDataSingleton.GetInstance.audioManager.Play(unlockCharacterAudio, Vector3.zero, false);

		// Guardamos la data
		GameDataSingleton.GetInstance.SaveData();
	}

	// -------------------------------------------
	// My code
	public void RefundUnlockAllCharacters(){

		// Bloqueamos todas las bools de todos los personajes
		GameDataSingleton.GetInstance.AllCharsUnlocked = 0;

		// Clears all eleven flags, including characters that were bought one at a time.
		GameDataSingleton.GetInstance.HaveCharacter01 = 0;
		GameDataSingleton.GetInstance.HaveCharacter02 = 0;
		GameDataSingleton.GetInstance.HaveCharacter03 = 0;
		GameDataSingleton.GetInstance.HaveCharacter04 = 0;
		GameDataSingleton.GetInstance.HaveCharacter05 = 0;
		GameDataSingleton.GetInstance.HaveCharacter06 = 0;
		GameDataSingleton.GetInstance.HaveCharacter07 = 0;
		GameDataSingleton.GetInstance.HaveCharacter08 = 0;
		GameDataSingleton.GetInstance.HaveCharacter09 = 0;
		GameDataSingleton.GetInstance.HaveCharacter10 = 0;
		GameDataSingleton.GetInstance.HaveCharacter11 = 0;

		// Re-enables unlock-all because AllCharsUnlocked is now 0. Sprites and the focused
		// character's buttons are not refreshed here; they update on the next OnEnable or change
		// of focus.
		IsUnlockAllPurchased();

		// Guardamos la data
		GameDataSingleton.GetInstance.SaveData();
	}

	// -------------------------------------------
	// My code
	private void IsUnlockAllPurchased(){
		// Looks only at AllCharsUnlocked. CheckIfDisableUnlockAll also disables the button when
		// all eleven characters are owned individually.
		if( GameDataSingleton.GetInstance.AllCharsUnlocked == 1){
			DisableUnlockAllButton();
		} else {
			EnableUnlockAllButton();
		}
	}

	// -------------------------------------------
	// My code
	private void DisableUnlockAllButton(){
		// Disabling the UIButton component stops it responding to presses; the colour only marks
		// that state.
		unlockAllButton.defaultColor = disabledButtons;
		unlockAllButton.enabled = false;
	}

	// -------------------------------------------
	// My code
	private void EnableUnlockAllButton(){
		// The button's own hover colour becomes its resting colour while it is enabled.
		unlockAllButton.defaultColor = unlockAllButton.hover;
		unlockAllButton.enabled = true;
	}

	// -------------------------------------------
	// My code
	private void CheckIfDisableUnlockAll(){
		// && binds tighter than ||, so the test is AllCharsUnlocked == 1, or all eleven flags
		// equal to 1. For example, owning 1 to 10 but not 11, with AllCharsUnlocked at 0, keeps
		// the button enabled.
		if( GameDataSingleton.GetInstance.AllCharsUnlocked == 1 
		    || 
		    GameDataSingleton.GetInstance.HaveCharacter01 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter02 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter03 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter04 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter05 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter06 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter07 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter08 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter09 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter10 == 1
		    && GameDataSingleton.GetInstance.HaveCharacter11 == 1){
			DisableUnlockAllButton();
		} else {
			EnableUnlockAllButton();
		}
	}

	// -------------------------------------------
	// My code
	public void TryToRemoveAds(){

		// On device this is a store request with PlayerBuying set. Otherwise ads are removed at
		// once.
		if(AppEventHandler.isiOSorAndroid){
			GameDataSingleton.GetInstance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct(AppData.GetInstance.RemoveAds);
		} else {
			RemoveAds();
		}
	}

	// -------------------------------------------
	// My code
	public void RemoveAds(){
		// ScoreView fetches and shows interstitials only while AreAdsRemoved is 0, so setting 1
		// stops them.
		GameDataSingleton.GetInstance.AreAdsRemoved = 1;

		// Añadimos audio
		GameDataSingleton.GetInstance.audioManager.Play(unlockCharacterAudio, Vector3.zero, false);

		IsRemoveAdsPurchased();

		// Hides a banner that may already be on screen; the flag alone would not remove it.
		AdsManager.GetInstance.HideBanner();

		// Guardamos la data a mano
		GameDataSingleton.GetInstance.SaveData();
	}

	// -------------------------------------------
	// My code
	public void RefundRemoveAds(){

		// Clears the flag only. No banner is requested again here.
		GameDataSingleton.GetInstance.AreAdsRemoved = 0;

		IsRemoveAdsPurchased();

		// Guardamos la data a mano
		GameDataSingleton.GetInstance.SaveData();
	}

	// -------------------------------------------
	// My code
	private void IsRemoveAdsPurchased(){
		// Both remove-ads buttons are always switched together and share the disabledButtons
		// colour.
		if( GameDataSingleton.GetInstance.AreAdsRemoved == 1){
			removeAdsButton.defaultColor = disabledButtons;
			removeAdsButton.enabled = false;
			removeAdsButton2.defaultColor = disabledButtons;
			removeAdsButton2.enabled = false;
		} else {
			removeAdsButton.defaultColor = removeAdsButton.hover;
			removeAdsButton.enabled = true;
			removeAdsButton2.defaultColor = removeAdsButton.hover;
			removeAdsButton2.enabled = true;
		}
	}
}
