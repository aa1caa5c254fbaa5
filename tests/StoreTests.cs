/*
 * Exercises store purchases end to end against PlatformStore, which is reset before each test so
 * paid marks and purchases do not leak between tests. An unpaid buy must fail and leave the
 * expansion deck locked. A paid buy must be owned, saved and still owned after a reboot. A restore
 * must grant only what the store reports as bought. Product, Settings and Store are shortcuts into
 * the managers and the store screen.
 */
using System;
using System.Linq;
using Billing;
using Host;
using LorvaTor.StoreModule;
using Xunit;

public class StoreTests : GameDriver
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test.
	/// </summary>
	public StoreTests() => PlatformStore.Reset();

	static StoreProductData Product(EStoreProductId aId) => StoreManager.Instance.GetProduct(aId);
	static ApplicationSettings Settings => Configuration.Settings;
	static StoreScreen Store => (StoreScreen)Program.Find("StoreScreen");

	// The local game screen's deck choice: the expansion deck, or the store on it while it is not owned.
	static void ChooseExpansionDeck() => Run("click MainMenuScreen OnLocalTriggered", "wait 2", "click DLCSelectionDropdown OnSenseisPathSelected", "wait 2");

	[Fact]
	public void UnpaidPurchaseFailsAndTheDeckStaysLocked()
	{
		Boot();
		ChooseExpansionDeck();
		// Choosing a deck that is not owned opens the store instead of selecting the deck.
		Assert.IsType<StoreScreen>(Program.ShownScreens().Last());
		Run("click StoreScreen OnBuyButtonTriggered");
		Assert.Contains("purchase of dlc_senseispath failed", m_Out.ToString());
		// The buy button stays usable after the failure, so the player can try again.
		Assert.True(Store.PurchasableBuyButton.interactable);
		Assert.Equal(0, Product(EStoreProductId.dlc_senseispath).Count);

		// Choosing the deck again must reopen the store, which shows the failed purchase granted
		// nothing.
		Run("back", "wait 2", "click DLCSelectionDropdown OnSenseisPathSelected", "wait 2");
		Assert.False(Settings.ContainsDLCElement(EStoreProductId.dlc_senseispath));
		Assert.IsType<StoreScreen>(Program.ShownScreens().Last());

		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void PaidPurchaseIsOwnedSavedAndItsDeckSelectable()
	{
		// Marking the product paid before booting makes the next buy of it succeed.
		PlatformStore.MarkPaid("dlc_senseispath");
		string lFolder = Boot();
		ChooseExpansionDeck();
		Run("click StoreScreen OnBuyButtonTriggered");
		Assert.Equal(1, Product(EStoreProductId.dlc_senseispath).Count);
		Assert.False(Store.PurchasableBuyButton.interactable);

		Run("back", "wait 2", "click DLCSelectionDropdown OnSenseisPathSelected");
		Assert.True(Settings.ContainsDLCElement(EStoreProductId.dlc_senseispath));
		ActionCardDeckMap lDecks = GameManager.Instance.DeckMap;
		// The used decks for the saved DLC list and base-deck flag must be exactly the expansion
		// deck.
		Assert.Equal(new[] { lDecks.GetDLCDeck(EStoreProductId.dlc_senseispath) }, lDecks.GetUsedDecks(Settings.GetDLCElementsCopy(), Settings.UseBaseDeck));

		Boot(lFolder);
		Assert.Equal(1, Product(EStoreProductId.dlc_senseispath).Count);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void RestoreGivesBackWhatTheStoreReportsAsBoughtAndItsSkinSelectable()
	{
		// Bought earlier on another device.
		PlatformStore.MarkPaid("skin_scifi");
		// The purchase is made before Boot, so only the store knows of it; the count below stays 0
		// until restore runs.
		PlatformStore.Purchase("skin_scifi", aPaid => { });
		Boot();
		Assert.Equal(0, Product(EStoreProductId.skin_scifi).Count);

		Run("click MainMenuScreen OnStoreTriggered", "wait 2", "click StoreScreen OnRestorePurchaseButtonTriggered");
		Assert.Equal(1, Product(EStoreProductId.skin_scifi).Count);
		// Restore must not grant the expansion, which was never bought.
		Assert.Equal(0, Product(EStoreProductId.dlc_senseispath).Count);

		Run("back", "wait 2", "click MainMenuScreen OnLocalTriggered", "wait 2");
		((LocalGameScreen)Program.Find("LocalGameScreen")).GetComponentsInChildren<SkinSelectionElement>().First(e => e.SkinSettings.Skin == ESkin.SciFi).OnSkinSelected();
		// Selecting the SciFi skin must make it the active skin, which depends on the ownership
		// the restore granted.
		Assert.Equal(ESkin.SciFi, GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs().Skin);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}
}
