/*
 * Drives an in-game store screen with two tabs, one for level packs and one for boost consumables,
 * plus purchase dialogs built on the screen manager's shared generic dialog box. A button handler
 * stores the item in m_tryingToPurchase and asks whether to pay through the app store or with
 * Space Bucks. The chosen dialog button calls PurchaseGoods, which starts the purchase, pushes a
 * connecting dialog and sets m_waitingOnPurchasing. Update polls that flag until the purchases
 * manager stops purchasing, then refreshes the status texts and pops the dialog. SetState and
 * OnUpdate run a small tab state machine, which OnScreenStatusChange resets to the level-pack tab
 * whenever the screen comes back to the top.
 */
using System;
using UnityEngine;

[AddComponentMenu("UI/Screens/Store Screen")]
public class StoreScreen : UIScreen
{
	public CaptionButton m_purchaseLevelPack;

	public SpriteText m_levelPackPurchaseStatusText;

	public CaptionButton m_purchaseInfernoPack;

	public SpriteText m_infernoPurchaseStatusText;

	public CaptionButton m_purchaseOuterRimPack;

	public SpriteText m_outerRimPurchaseStatusText;

	public SpriteText m_tabState;

	public CaptionButton m_backButton;

	public UIButton[] m_boostButtons;

	public SpriteText m_invincibleQuantity;

	public SpriteText m_magnetQuantity;

	public SpriteText m_forceFieldQuantity;

	public SpriteText m_scrapMultiplierQuantity;

	/// <summary>
	/// Item picked by the last purchase handler. It must be set before the payment question is
	/// shown, because PurchaseGoods reads it only later, when a dialog button is pressed.
	/// </summary>
	public PurchaseManager.GameChunk m_tryingToPurchase;

	public SpriteText m_spacebucksText;

	public SpriteText m_fullGameSpacebucksCost;

	/// <summary>
	/// Current tab state; OnBoostsHit reads it to decide which tab to switch to.
	/// </summary>
	private StoreScreen.State m_currState;

	/// <summary>
	/// True from the moment PurchaseGoods starts a purchase until Update sees that the purchases
	/// manager is no longer purchasing.
	/// </summary>
	private bool m_waitingOnPurchasing;

	public StoreScreen()
	{
	}

	/// <summary>
	/// Fills the status texts once when Unity starts the component; later refreshes come from
	/// Update and the purchase handlers.
	/// </summary>
	private void Start()
	{
		this.SetupButtons();
	}

	/// <summary>
	/// Rewrites each pack's status label from the purchases manager as purchased, buyable or
	/// unavailable, and shows the Space Bucks price of the normal pack. It only reads manager state
	/// and writes texts, so the many repeated calls from handlers and Update are harmless.
	/// </summary>
	public void SetupButtons()
	{
		if (Game.Instance().GetPurchasesManager().HasNormalPack())
		{
			this.m_levelPackPurchaseStatusText.Text = Language.Get("PurchasedStatus");
		}
		else
		{
			this.m_levelPackPurchaseStatusText.Text = Language.Get("BuyStatus");
		}
		// The inferno label tells purchased from buyable only when the chunk is available;
		// otherwise it reads unavailable whatever the ownership.
		if (Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase(PurchaseManager.GameChunk.eInfernoPack))
		{
			if (Game.Instance().GetPurchasesManager().HasInfernoPack())
			{
				this.m_infernoPurchaseStatusText.Text = Language.Get("PurchasedStatus");
			}
			else
			{
				this.m_infernoPurchaseStatusText.Text = Language.Get("BuyStatus");
			}
		}
		else
		{
			this.m_infernoPurchaseStatusText.Text = Language.Get("UnavailableStatus");
		}
		// Ownership is checked first here, so an owned outer rim pack reads purchased even when
		// the following availability check fails.
		if (Game.Instance().GetPurchasesManager().GetGameChunkPurchased(7))
		{
			this.m_outerRimPurchaseStatusText.Text = Language.Get("PurchasedStatus");
		}
		else if (Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase(PurchaseManager.GameChunk.eInfernoPack))
		{
			this.m_outerRimPurchaseStatusText.Text = Language.Get("BuyStatus");
		}
		else
		{
			this.m_outerRimPurchaseStatusText.Text = Language.Get("UnavailableStatus");
		}
		// The price is shown as a bare integer with no currency sign.
		int vCurrencyCost = Game.Instance().GetPurchasesManager().GetVCurrencyCost(PurchaseManager.GameChunk.eNormalPack);
		this.m_fullGameSpacebucksCost.Text = vCurrencyCost.ToString();
	}

	private void HideAll()
	{
		this.HideLevelPacks();
		this.HideConsumables();
		this.m_backButton.Hide(true);
	}

	/// <summary>
	/// Each pack button is hidden and its inner button object deactivated along with its children;
	/// ShowLevelPacks undoes both steps in the reverse order, activating before unhiding.
	/// </summary>
	private void HideLevelPacks()
	{
		this.m_purchaseLevelPack.Hide(true);
		this.m_purchaseLevelPack.m_button.gameObject.SetActiveRecursively(false);
		this.m_purchaseInfernoPack.Hide(true);
		this.m_purchaseInfernoPack.m_button.gameObject.SetActiveRecursively(false);
		this.m_purchaseOuterRimPack.Hide(true);
		this.m_purchaseOuterRimPack.m_button.gameObject.SetActiveRecursively(false);
	}

	private void HideConsumables()
	{
		foreach (UIButton uIButton in this.m_boostButtons)
		{
			uIButton.Hide(true);
			uIButton.gameObject.SetActiveRecursively(false);
		}
	}

	private void ShowAll()
	{
		this.ShowLevelPacks();
		this.ShowConsumables();
		this.m_backButton.Hide(false);
	}

	private void ShowLevelPacks()
	{
		this.m_purchaseLevelPack.m_button.gameObject.SetActiveRecursively(true);
		this.m_purchaseLevelPack.Hide(false);
		this.m_purchaseInfernoPack.m_button.gameObject.SetActiveRecursively(true);
		this.m_purchaseInfernoPack.Hide(false);
		this.m_purchaseOuterRimPack.m_button.gameObject.SetActiveRecursively(true);
		this.m_purchaseOuterRimPack.Hide(false);
	}

	private void ShowConsumables()
	{
		UIButton[] boostButtons = this.m_boostButtons;
		for (int i = 0; i < boostButtons.Length; i++)
		{
			UIButton uIButton = boostButtons[i];
			uIButton.gameObject.SetActiveRecursively(true);
			uIButton.Hide(false);
		}
	}

	/// <summary>
	/// Records the new state and applies its visibility. Entering a ButtonsAppear state hides the
	/// other tab and shows this one, a FadingOut state hides only its own tab, and the idle states
	/// change nothing here. OnUpdate moves each ButtonsAppear state on to its idle state at the
	/// next UI update.
	/// </summary>
	private void SetState(StoreScreen.State destState)
	{
		this.m_currState = destState;
		switch (destState)
		{
			case StoreScreen.State.LevelPacksFadingOut:
			{
				this.HideLevelPacks();
				break;
			}
			case StoreScreen.State.LevelPacksButtonsAppear:
			{
				this.HideConsumables();
				this.ShowLevelPacks();
				break;
			}
			case StoreScreen.State.ConsumablesFadingOut:
			{
				this.HideConsumables();
				break;
			}
			case StoreScreen.State.ConsumablesButtonsAppear:
			{
				this.HideLevelPacks();
				this.ShowConsumables();
				break;
			}
		}
	}

	/// <summary>
	/// Runs every Unity frame, apart from the screen manager's OnUpdate, so purchase completion,
	/// manager refresh requests, the back button and the Space Bucks balance are serviced here.
	/// </summary>
	private void Update()
	{
		// Once the purchase started by PurchaseGoods has finished, the flag is cleared first so
		// this block runs only once. The labels are then refreshed and the top screen is popped to
		// take down the connecting dialog.
		if (this.m_waitingOnPurchasing && !Game.Instance().GetPurchasesManager().IsPurchasing())
		{
			this.m_waitingOnPurchasing = false;
			this.SetupButtons();
			Game.Instance().GetUIScreenManager().PopScreen();
		}
		// The purchases manager raises this flag when its state changes; clearing it here makes
		// each change refresh the labels only once.
		if (Game.Instance().GetPurchasesManager().InternalStateUpdated)
		{
			Game.Instance().GetPurchasesManager().InternalStateUpdated = false;
			this.SetupButtons();
		}
		this.m_backButton.OnUpdate(Time.deltaTime);
		// Concatenating with an empty string turns the point count into text, so a balance of 250
		// shows as "250".
		this.m_spacebucksText.Text = string.Empty + Game.Instance().GetTapJoy().GetNumTapPoints();
	}

	/// <summary>
	/// Called by the UI screen manager with the UI delta time. Besides stepping the tab states, it
	/// ticks the level and inferno pack buttons and rewrites the four boost counts on every update,
	/// so 3 magnets shows as "x3".
	/// </summary>
	public override void OnUpdate(float uiDT)
	{
		base.OnUpdate(uiDT);
		switch (this.m_currState)
		{
			case StoreScreen.State.LevelPacksFadingOut:
			{
				break;
			}
			case StoreScreen.State.LevelPacksButtonsAppear:
			{
				this.SetState(StoreScreen.State.LevelPacksIdle);
				break;
			}
			case StoreScreen.State.LevelPacksIdle:
			{
				break;
			}
			case StoreScreen.State.ConsumablesFadingOut:
			{
				break;
			}
			case StoreScreen.State.ConsumablesButtonsAppear:
			{
				this.SetState(StoreScreen.State.ConsumablesIdle);
				break;
			}
			case StoreScreen.State.ConsumablesIdle:
			{
				break;
			}
		}
		this.m_purchaseLevelPack.OnUpdate(uiDT);
		this.m_purchaseInfernoPack.OnUpdate(uiDT);
		this.m_invincibleQuantity.Text = string.Concat("x", Game.Instance().GetInventoryManager().GetItemCount(InventoryItem.EItemType.Invincibility));
		this.m_magnetQuantity.Text = string.Concat("x", Game.Instance().GetInventoryManager().GetItemCount(InventoryItem.EItemType.Magnet));
		this.m_forceFieldQuantity.Text = string.Concat("x", Game.Instance().GetInventoryManager().GetItemCount(InventoryItem.EItemType.ForceFieldBreaker));
		this.m_scrapMultiplierQuantity.Text = string.Concat("x", Game.Instance().GetInventoryManager().GetItemCount(InventoryItem.EItemType.ScrapMultiplier));
	}

	/// <summary>
	/// Both ways of becoming the top screen ask the store kit to restore purchases and reset to the
	/// level-pack tab. Losing the top spot or being popped only hides the level packs.
	/// </summary>
	public override void OnScreenStatusChange(UIScreen.eStatus activeStatus)
	{
		switch (activeStatus)
		{
			case UIScreen.eStatus.IAmBackOnTop:
			{
				Game.Instance().GetStoreKit().RestorePurchases();
				this.SetState(StoreScreen.State.LevelPacksButtonsAppear);
				break;
			}
			case UIScreen.eStatus.IGotPushedOn:
			{
				Game.Instance().GetStoreKit().RestorePurchases();
				this.SetState(StoreScreen.State.LevelPacksButtonsAppear);
				break;
			}
			case UIScreen.eStatus.SomeoneOnTopOfMe:
			{
				this.SetState(StoreScreen.State.LevelPacksFadingOut);
				break;
			}
			case UIScreen.eStatus.IGotPoppedOff:
			{
				this.SetState(StoreScreen.State.LevelPacksFadingOut);
				break;
			}
		}
	}

	/// <summary>
	/// Reconfigures the shared dialog as a one-button warning. The loop captions only button 0, and
	/// that button's delegate is the empty NoNetworkDialogDelegate.
	/// </summary>
	private void BringUpNoConnectionDialog()
	{
		UIScreenManager uIScreenManager = Game.Instance().GetUIScreenManager();
		GenericDialogBox genericDialogScreen = uIScreenManager.m_genericDialogScreen;
		genericDialogScreen.SetTitleText(Language.Get("NetworkUnavailableName"));
		genericDialogScreen.SetBodyText(Language.Get("NetworkUnavailableBody"));
		genericDialogScreen.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
		genericDialogScreen.SetTinting(GenericDialogBox.Tinting.Warning);
		genericDialogScreen.SetButton0Delegate(new GenericDialogResultDelegate(this.NoNetworkDialogDelegate));
		int numButtonsForLayout = genericDialogScreen.GetNumButtonsForLayout();
		for (int i = 0; i < numButtonsForLayout; i++)
		{
			CaptionButton buttonForIndex = genericDialogScreen.GetButtonForIndex(i);
			if (i == 0)
			{
				buttonForIndex.m_caption.Text = Language.Get("OKText");
			}
		}
		uIScreenManager.PushScreen(genericDialogScreen);
	}

	/// <summary>
	/// Shows a warning with no buttons while the store transaction runs; Update pops it once the
	/// purchases manager stops purchasing.
	/// </summary>
	private void BringUpConnectingToStoreDialog()
	{
		UIScreenManager uIScreenManager = Game.Instance().GetUIScreenManager();
		GenericDialogBox genericDialogScreen = uIScreenManager.m_genericDialogScreen;
		genericDialogScreen.SetTitleText(Language.Get("ConnectingToNetworkName"));
		genericDialogScreen.SetBodyText(Language.Get("ConnectingToNetworkBody"));
		genericDialogScreen.SetLayoutType(GenericDialogBox.ButtonLayout.None);
		genericDialogScreen.SetTinting(GenericDialogBox.Tinting.Warning);
		uIScreenManager.PushScreen(genericDialogScreen);
	}

	private void NoNetworkDialogDelegate(int buttonIndex)
	{
	}

	/// <summary>
	/// Pops this screen off the manager's stack, then destroys its game object.
	/// </summary>
	public void OnReturnFromStoreHit()
	{
		Game.Instance().GetUIScreenManager().PopScreen();
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Asks how to pay for m_tryingToPurchase. Button 0 calls PurchaseGoodsWithCash, button 1 calls
	/// PurchaseGoodsWithVirtualCurrencty, and cancel calls the empty PurchaseAbort. Unlike the
	/// other dialogs here, its texts are literal strings rather than Language lookups.
	/// </summary>
	public void DisplayVirtualCurrencyPurchaseQuestion()
	{
		UIScreenManager uIScreenManager = Game.Instance().GetUIScreenManager();
		GenericDialogBox genericDialogScreen = uIScreenManager.m_genericDialogScreen;
		genericDialogScreen.SetTitleText("Use Space Bucks");
		genericDialogScreen.SetBodyText("Would you like to purchase this with Space Bucks or through the app store?");
		genericDialogScreen.SetLayoutType(GenericDialogBox.ButtonLayout.TwinLargeVertical);
		CaptionButton buttonForIndex = genericDialogScreen.GetButtonForIndex(0);
		buttonForIndex.m_caption.Text = "App Store";
		genericDialogScreen.SetButton0Delegate(new GenericDialogResultDelegate(this.PurchaseGoodsWithCash));
		CaptionButton buttonForIndex1 = genericDialogScreen.GetButtonForIndex(1);
		buttonForIndex1.m_caption.Text = "Space Bucks";
		genericDialogScreen.SetButton1Delegate(new GenericDialogResultDelegate(this.PurchaseGoodsWithVirtualCurrencty));
		genericDialogScreen.SetCancelButtonDelegate(new GenericDialogResultDelegate(this.PurchaseAbort));
		genericDialogScreen.SetTinting(GenericDialogBox.Tinting.Purchase);
		uIScreenManager.PushScreen(genericDialogScreen);
	}

	/// <summary>
	/// Offers the normal pack only when it is not owned yet; the labels are refreshed in either
	/// case.
	/// </summary>
	public void OnLevelPurchaseHit()
	{
		if (!Game.Instance().GetPurchasesManager().HasNormalPack())
		{
			this.m_tryingToPurchase = PurchaseManager.GameChunk.eNormalPack;
			this.DisplayVirtualCurrencyPurchaseQuestion();
		}
		this.SetupButtons();
	}

	public void ShowPurchaseNotAvailableInLiteVersionDialog()
	{
		UIScreenManager uIScreenManager = Game.Instance().GetUIScreenManager();
		GenericDialogBox genericDialogScreen = uIScreenManager.m_genericDialogScreen;
		genericDialogScreen.SetTitleText(Language.Get("NotAvailableInLiteVersionName"));
		genericDialogScreen.SetBodyText(Language.Get("NotAvailableInLiteVersionBody"));
		genericDialogScreen.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
		genericDialogScreen.SetTinting(GenericDialogBox.Tinting.Warning);
		uIScreenManager.PushScreen(genericDialogScreen);
	}

	public void DisplayTapjoyIPhoneLiteWarning()
	{
		UIScreenManager uIScreenManager = Game.Instance().GetUIScreenManager();
		GenericDialogBox genericDialogScreen = uIScreenManager.m_genericDialogScreen;
		genericDialogScreen.SetTitleText(Language.Get("NotAvailableInLiteVersionName"));
		genericDialogScreen.SetBodyText("Spacebucks are only available for purchase in the full game.");
		genericDialogScreen.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
		genericDialogScreen.SetTinting(GenericDialogBox.Tinting.Warning);
		uIScreenManager.PushScreen(genericDialogScreen);
	}

	/// <summary>
	/// An unavailable chunk gets the lite-version dialog, an available but unowned one goes to the
	/// payment question, and an owned one gets only the label refresh.
	/// </summary>
	public void OnInfernoPurchaseHit()
	{
		if (!Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase(PurchaseManager.GameChunk.eInfernoPack))
		{
			this.ShowPurchaseNotAvailableInLiteVersionDialog();
		}
		else if (!Game.Instance().GetPurchasesManager().HasInfernoPack())
		{
			this.m_tryingToPurchase = PurchaseManager.GameChunk.eInfernoPack;
			this.DisplayVirtualCurrencyPurchaseQuestion();
		}
		this.SetupButtons();
	}

	/// <summary>
	/// Follows the inferno handler's flow, but the unavailable dialog is built inline and ownership
	/// is read through GetGameChunkPurchased.
	/// </summary>
	public void OnOuterRimPurchaseHit()
	{
		if (!Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase(PurchaseManager.GameChunk.eOuterRimPack))
		{
			UIScreenManager uIScreenManager = Game.Instance().GetUIScreenManager();
			GenericDialogBox genericDialogScreen = uIScreenManager.m_genericDialogScreen;
			genericDialogScreen.SetTitleText(Language.Get("NotAvailableInLiteVersionName"));
			genericDialogScreen.SetBodyText(Language.Get("NotAvailableInLiteVersionBody"));
			genericDialogScreen.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
			genericDialogScreen.SetTinting(GenericDialogBox.Tinting.Warning);
			uIScreenManager.PushScreen(genericDialogScreen);
		}
		else if (!Game.Instance().GetPurchasesManager().GetGameChunkPurchased(7))
		{
			this.m_tryingToPurchase = PurchaseManager.GameChunk.eOuterRimPack;
			this.DisplayVirtualCurrencyPurchaseQuestion();
		}
		this.SetupButtons();
	}

	/// <summary>
	/// Consumables skip the ownership checks that the packs have, so the payment question is shown
	/// on every tap.
	/// </summary>
	private void PurchaseConsumable(PurchaseManager.GameChunk whichConsumable)
	{
		this.m_tryingToPurchase = whichConsumable;
		this.DisplayVirtualCurrencyPurchaseQuestion();
	}

	public void OnInvincibilityPurchaseHit()
	{
		this.PurchaseConsumable(PurchaseManager.GameChunk.eInvincibility);
	}

	public void OnForceFieldBreakerPurchaseHit()
	{
		this.PurchaseConsumable(PurchaseManager.GameChunk.eForceFieldBreaker);
	}

	public void OnMagnetPurchaseHit()
	{
		this.PurchaseConsumable(PurchaseManager.GameChunk.eMagnetPack);
	}

	public void OnScrapMultiplierPurchaseHit()
	{
		this.PurchaseConsumable(PurchaseManager.GameChunk.eScrapMultiplier);
	}

	public void OnTenPackPurchaseHit()
	{
		this.PurchaseConsumable(PurchaseManager.GameChunk.eConsummablesPack);
	}

	public void OnEarnSpaceBucksHit()
	{
		Game.Instance().GetTapJoy().ShowTapJoyPointOffers();
	}

	/// <summary>
	/// Lets the player pick one of four Space Bucks amounts, each button wired to its own pack
	/// handler. The third button, captioned 2000, calls PurchaseSpaceBucks3, which buys
	/// eSpaceBucksPack3.
	/// </summary>
	public void OnBuySpaceBucksHit()
	{
		if (!Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase(PurchaseManager.GameChunk.eSpaceBucksPack))
		{
			this.ShowPurchaseNotAvailableInLiteVersionDialog();
		}
		else
		{
			UIScreenManager uIScreenManager = Game.Instance().GetUIScreenManager();
			GenericDialogBox genericDialogScreen = uIScreenManager.m_genericDialogScreen;
			genericDialogScreen.SetTitleText("Buy Space Bucks");
			genericDialogScreen.SetBodyText("How many space bucks would you like to purchase?\nSave 20% when you buy 2000 and 40% when you buy 4000!");
			genericDialogScreen.SetLayoutType(GenericDialogBox.ButtonLayout.QuadSmall);
			CaptionButton buttonForIndex = genericDialogScreen.GetButtonForIndex(0);
			buttonForIndex.m_caption.Text = "400";
			genericDialogScreen.SetButton0Delegate(new GenericDialogResultDelegate(this.PurchaseSpaceBucks));
			CaptionButton captionButton = genericDialogScreen.GetButtonForIndex(1);
			captionButton.m_caption.Text = "800";
			genericDialogScreen.SetButton1Delegate(new GenericDialogResultDelegate(this.PurchaseSpaceBucks2));
			CaptionButton buttonForIndex1 = genericDialogScreen.GetButtonForIndex(2);
			buttonForIndex1.m_caption.Text = "2000";
			genericDialogScreen.SetButton2Delegate(new GenericDialogResultDelegate(this.PurchaseSpaceBucks3));
			CaptionButton buttonForIndex2 = genericDialogScreen.GetButtonForIndex(3);
			buttonForIndex2.m_caption.Text = "4000";
			genericDialogScreen.SetButton3Delegate(new GenericDialogResultDelegate(this.PurchaseSpaceBucks4));
			genericDialogScreen.SetCancelButtonDelegate(new GenericDialogResultDelegate(this.PurchaseAbort));
			genericDialogScreen.SetTinting(GenericDialogBox.Tinting.Purchase);
			uIScreenManager.PushScreen(genericDialogScreen);
		}
	}

	/// <summary>
	/// Space Bucks packs are always bought through the app store, so PurchaseGoods gets false and
	/// the payment question is skipped.
	/// </summary>
	public void PurchaseSpaceBucks(int nothing)
	{
		this.m_tryingToPurchase = PurchaseManager.GameChunk.eSpaceBucksPack;
		this.PurchaseGoods(false);
	}

	public void PurchaseSpaceBucks2(int nothing)
	{
		this.m_tryingToPurchase = PurchaseManager.GameChunk.eSpaceBucksPack2;
		this.PurchaseGoods(false);
	}

	public void PurchaseSpaceBucks3(int nothing)
	{
		this.m_tryingToPurchase = PurchaseManager.GameChunk.eSpaceBucksPack3;
		this.PurchaseGoods(false);
	}

	public void PurchaseSpaceBucks4(int nothing)
	{
		this.m_tryingToPurchase = PurchaseManager.GameChunk.eSpaceBucksPack4;
		this.PurchaseGoods(false);
	}

	public void PurchaseAbort(int nothing)
	{
	}

	/// <summary>
	/// Dispatches on m_tryingToPurchase to the matching consumable handler, which stores the same
	/// value again and shows the payment question; anything other than the five consumables is
	/// ignored.
	/// </summary>
	private void PurchaseTheConsumable(int buttonIndex)
	{
		switch (this.m_tryingToPurchase)
		{
			case PurchaseManager.GameChunk.eConsummablesPack:
			{
				this.OnTenPackPurchaseHit();
				break;
			}
			case PurchaseManager.GameChunk.eScrapMultiplier:
			{
				this.OnScrapMultiplierPurchaseHit();
				break;
			}
			case PurchaseManager.GameChunk.eInvincibility:
			{
				this.OnInvincibilityPurchaseHit();
				break;
			}
			case PurchaseManager.GameChunk.eForceFieldBreaker:
			{
				this.OnForceFieldBreakerPurchaseHit();
				break;
			}
			case PurchaseManager.GameChunk.eMagnetPack:
			{
				this.OnMagnetPurchaseHit();
				break;
			}
		}
	}

	private void PurchaseGoodsWithVirtualCurrencty(int nothing)
	{
		this.PurchaseGoods(true);
	}

	private void PurchaseGoodsWithCash(int nothing)
	{
		this.PurchaseGoods(false);
	}

	/// <summary>
	/// With no network connection it shows the no-connection dialog and starts nothing. If a
	/// purchase is already running it also does nothing, so a second tap cannot start a second
	/// transaction. Otherwise the normal pack goes through PurchaseNormalPack and every other chunk
	/// through Purchase. The connecting dialog then goes up, and the waiting flag hands completion
	/// over to Update.
	/// </summary>
	private void PurchaseGoods(bool useVirtualCurrency)
	{
		if (!Game.Instance().GetStoreKit().CanMakeNetworkTransaction())
		{
			this.BringUpNoConnectionDialog();
		}
		else if (!Game.Instance().GetPurchasesManager().IsPurchasing() && Game.Instance().GetStoreKit().CanMakeNetworkTransaction())
		{
			PurchaseManager.GameChunk mTryingToPurchase = this.m_tryingToPurchase;
			if (mTryingToPurchase == PurchaseManager.GameChunk.eNormalPack)
			{
				Game.Instance().GetPurchasesManager().PurchaseNormalPack(useVirtualCurrency);
			}
			else
			{
				Game.Instance().GetPurchasesManager().Purchase(this.m_tryingToPurchase, useVirtualCurrency);
			}
			this.BringUpConnectingToStoreDialog();
			this.m_waitingOnPurchasing = true;
		}
	}

	/// <summary>
	/// Toggles between the two tabs. The tab label names the tab the next tap leads to: from either
	/// consumables state it shows the boosts text and returns to level packs, and from any other
	/// state it shows the levels text and opens the consumables.
	/// </summary>
	public void OnBoostsHit()
	{
		if (this.m_currState == StoreScreen.State.ConsumablesButtonsAppear || this.m_currState == StoreScreen.State.ConsumablesIdle)
		{
			this.m_tabState.Text = Language.Get("BoostsButtonText");
			this.SetState(StoreScreen.State.LevelPacksButtonsAppear);
		}
		else
		{
			this.m_tabState.Text = Language.Get("LevelsButtonText");
			this.SetState(StoreScreen.State.ConsumablesButtonsAppear);
		}
	}

	/// <summary>
	/// Tab states; only the ButtonsAppear and FadingOut states do visibility work in SetState.
	/// </summary>
	private enum State
	{
		LevelPacksFadingOut,
		LevelPacksButtonsAppear,
		LevelPacksIdle,
		ConsumablesFadingOut,
		ConsumablesButtonsAppear,
		ConsumablesIdle
	}
}
