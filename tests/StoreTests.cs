/*
 * Drives the store from the title, starting from a fresh save, with purchases paid in money or in
 * Space Bucks, plus the save server's file. Money purchases get their paid answer by raising the
 * billing manager's private event through reflection. The Space Bucks balance is kept in a file
 * outside the game, which tests rewrite to change it. ToStore resets the prefs and can seed that
 * balance file and restart. It then waits for the first restore and taps Shop, and most tests
 * begin there. Restore tests delete the prefs file and restart to act as a new phone.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// The store, opened from the title's Shop button: packs and boosts, money, Space Bucks, offers, the save server.
public class StoreTests
{
	static string PrefsFile { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); } }
	static string SavesFile { get { return Environment.GetEnvironmentVariable("SAVE_SERVER_FILE"); } }

	// The Space Bucks the Tapjoy side holds for this phone (the file its stand-in keeps).
	static string BucksFile
	{
		// TAPJOY_FILE wins when it is set. Otherwise the balance file sits next to the prefs file,
		// with a ".tapjoy" suffix.
		get { return Environment.GetEnvironmentVariable("TAPJOY_FILE") ?? PrefsFile + ".tapjoy"; }
	}

	// This phone's line in the save server's file.
	static string Device
	{
		// A save server line starts with this key (device id and bundle id joined by a comma),
		// then a tab, then the saved data.
		get { return SystemInfo.deviceUniqueIdentifier + "," + Game.Instance().GetBundleIdentifier(); }
	}

	static bool Restored()
	{
		// Tests wait on this flag for the start-up restore to finish. It stays 0 when the server
		// cannot be reached, as the retry test shows.
		return PlayerPrefs.GetInt("SavedInventory", 0) == 1;
	}

	// A phone with nothing saved (and `bucks` Space Bucks earned), its first restore done, at the store.
	static string ToStore(int bucks)
	{
		Play.Fresh();
		// A positive balance is written to the file, and the restart makes the game start again
		// and read it. With 0 the file is left as it is.
		if (bucks > 0)
		{
			File.WriteAllText(BucksFile, bucks + "\n");
			Play.Restart();
		}
		Play.Until(Restored);
		// The 300 frames settle the title before Shop is tapped. The screen returned is the packs
		// tab.
		Play.Do("frames 300", "tap Shop", "frames 30");
		return Play.Screen();
	}

	// Chooses `pack` (a pack or boost button), then how to pay (`App Store` or `Space Bucks`) once the question is up.
	static string Buy(string pack, string payWith)
	{
		// The 30 frames let the payment question appear before payWith is tapped. The second Do
		// runs frames after the answer, and its output is added so purchase log lines are returned
		// too.
		string output = Play.Do("tap " + pack, "frames 30", "tap " + payWith);
		return output + Play.Do("frames 30");
	}

	// What only a test may do: the billing service answers that `product` was paid for.
	static void BillingAnswersPaid(string product)
	{
		// Raises the private static purchaseSucceededEvent with the product id, as a successful
		// billing answer would. If nothing is subscribed the field holds null and the call throws.
		FieldInfo field = typeof(IABAndroidManager).GetField("purchaseSucceededEvent", BindingFlags.Static | BindingFlags.NonPublic);
		((Action<string>)field.GetValue(null))(product);
	}

	static int Count(InventoryItem.EItemType type)
	{
		return Game.Instance().GetInventoryManager().GetItemCount(type);
	}

	[Fact]
	public void BrowsingShowsPacksBoostsCostsAndBalanceAndBackReturnsToTheTitle()
	{
		string packs = ToStore(1000);
		Assert.StartsWith("screen: StoreScreen", packs);
		Assert.Contains("text   Levels Status: Owned", packs);
		Assert.Contains("text   Inferno Status: Buy", packs);
		Assert.Contains("text   Inferno Cost: 500 Space Bucks", packs);
		Assert.Contains("text   OuterRim Status: Buy", packs);
		Assert.Contains("text   Space Bucks: 1000", packs);
		Assert.Contains("button Offers", packs);
		Assert.Contains("button BuyBucks", packs);

		// Tab switches from packs to boosts, where no pack buttons show.
		Play.Do("tap Tab", "frames 5");
		string boosts = Play.Screen();
		Assert.Contains("text   Magnet Cost: 300 Space Bucks", boosts);
		Assert.Contains("text   Magnet Owned: x1", boosts);
		Assert.Contains("text   TenPack Cost: 600 Space Bucks", boosts);
		Assert.DoesNotContain("button Inferno", boosts);

		Play.Do("tap Back", "frames 300");
		string title = Play.Screen();
		Assert.StartsWith("screen: TitleScreen", title);
		Assert.Contains("button Shop", title);
	}

	[Fact]
	public void WithNoNetworkTheStoreSaysSoAndAsksNoOne()
	{
		// Set before ToStore so the whole run sees no network. The finally clears it for the tests
		// that follow.
		Environment.SetEnvironmentVariable("NETWORK_REACHABLE", "0");
		try
		{
			ToStore(0);
			string output = Buy("Inferno", "App Store");
			string screen = Play.Screen();
			Assert.Contains("text   Title: No Network", screen);
			// No billing log line means the purchase never reached the billing service.
			Assert.DoesNotContain("Billing: purchase", output);
			Play.Do("tap OK", "frames 30");
			Assert.StartsWith("screen: StoreScreen", Play.Screen());
		}
		finally
		{
			Environment.SetEnvironmentVariable("NETWORK_REACHABLE", null);
		}
	}

	[Fact]
	public void BuyingWithMoneyUnpaidGrantsNothingAndTheStoreStaysUsable()
	{
		ToStore(0);
		string output = Buy("Inferno", "App Store");
		// With no paid answer raised, billing reports a cancel and the game shows a failed
		// purchase.
		Assert.Contains("Billing: purchase of infernolevelpack cancelled", output);
		Assert.Contains("Purchase failed!", output);
		Assert.False(Game.Instance().GetPurchasesManager().HasInfernoPack());
		Assert.DoesNotContain("GameChunkBought1 = 1", Play.Do("prefs"));
		string screen = Play.Screen();
		Assert.StartsWith("screen: StoreScreen", screen);
		Assert.Contains("text   Inferno Status: Buy", screen);
		Play.Do("tap Tab", "frames 5");
		Assert.Contains("button Magnet", Play.Screen());
	}

	[Fact]
	public void BuyingWithMoneyPaidOwnsAndSavesTheChunkAddsSpaceBucksAndStoresItOnTheServer()
	{
		ToStore(0);
		Play.Do("tap Inferno", "frames 30", "tap App Store");
		// The paid answer comes after App Store is tapped, while the game waits on billing. The 30
		// frames after it let the game apply it.
		BillingAnswersPaid("infernolevelpack");
		Play.Do("frames 30");
		Assert.True(Game.Instance().GetPurchasesManager().HasInfernoPack());
		Assert.Contains("GameChunkBought1 = 1", Play.Do("prefs"));
		Assert.Contains("text   Inferno Status: Owned", Play.Screen());
		// SavedToWeb gets the save into the server file before it is read.
		Play.SavedToWeb();
		Assert.Contains(Device + "\t1|eNormalPack-1-eInfernoPack-1-eOuterRimPack-0-|", File.ReadAllText(SavesFile));

		// Buys Space Bucks with money by tapping the 400 button and raising a paid spacebucks
		// answer. The 200 frames let the shown balance update.
		Play.Do("tap BuyBucks", "frames 30");
		Play.Do("tap 400");
		BillingAnswersPaid("spacebucks");
		Play.Do("frames 200");
		Assert.Contains("text   Space Bucks: 400", Play.Screen());
		Play.SavedToWeb();
	}

	[Fact]
	public void BuyingWithSpaceBucksSpendsThemAndGrantsTheBoostSaved()
	{
		ToStore(1000);
		Play.Do("tap Tab", "frames 5");
		string output = Buy("Magnet", "Space Bucks");
		// Magnet costs 300, so 1000 becomes 700. The count goes from the fresh save's 1 to 7, so
		// one buy adds 6.
		Assert.Contains("Tapjoy: spent 300 points, balance 700", output);
		Assert.Equal(7, Count(InventoryItem.EItemType.Magnet));
		string screen = Play.Screen();
		Assert.Contains("text   Magnet Owned: x7", screen);
		Assert.Contains("text   Space Bucks: 700", screen);
		Assert.Contains("ItemCount0 = 7", Play.Do("prefs"));
		Assert.Contains("ItemType0 = Magnet", Play.Do("prefs"));
		Play.SavedToWeb();
	}

	[Fact]
	public void BuyingWithTooFewSpaceBucksIsToldAndChangesNothing()
	{
		// too few by the balance the game knows: the Tapjoy side is not asked
		ToStore(100);
		Play.Do("tap Tab", "frames 5");
		string output = Buy("Magnet", "Space Bucks");
		Assert.Contains("Purchase failed!", output);
		Assert.DoesNotContain("Tapjoy: spent", output);
		Assert.Equal(1, Count(InventoryItem.EItemType.Magnet));
		Assert.Contains("text   Space Bucks: 100", Play.Screen());

		// too few on the Tapjoy side (spent elsewhere since the game last asked): the refused spend grants nothing
		File.WriteAllText(BucksFile, "1000\n");
		// 200 frames let the game read the file again, so its known balance is 1000 and its own
		// check before spending passes.
		Play.Do("frames 200");
		Assert.Contains("text   Space Bucks: 1000", Play.Screen());
		// The file drops back to 100 without the game seeing it, so only the spend itself is
		// refused.
		File.WriteAllText(BucksFile, "100\n");
		output = Buy("Magnet", "Space Bucks");
		Assert.Contains("Tapjoy: cannot spend 300 points, balance 100", output);
		Assert.Contains("Purchase failed!", output);
		Assert.Equal(1, Count(InventoryItem.EItemType.Magnet));
		Assert.Equal("100", File.ReadAllText(BucksFile).Trim());
		Assert.StartsWith("screen: StoreScreen", Play.Screen());
	}

	[Fact]
	public void EarningSpaceBucksAsksForOffersThatTheStandInHasNot()
	{
		ToStore(0);
		string output = Play.Do("tap Offers", "frames 5");
		Assert.Contains("Tapjoy: no offers to show", output);
		string screen = Play.Screen();
		Assert.StartsWith("screen: StoreScreen", screen);
		Assert.Contains("text   Space Bucks: 0", screen);
	}

	[Fact]
	public void AFirstStartRegistersAndAStoredSaveComesBackOnANewPhone()
	{
		ToStore(1000);
		// Right after the first start this device already has a line, with an empty save.
		Assert.Contains(Device + "\t\n", File.ReadAllText(SavesFile));
		Play.Do("tap Tab", "frames 5");
		Buy("Magnet", "Space Bucks");
		Play.SavedToWeb();
		Play.Do("tap Tab", "frames 5");
		Play.Do("tap Inferno", "frames 30");
		Play.Do("tap App Store");
		BillingAnswersPaid("infernolevelpack");
		Play.Do("frames 30");
		Play.SavedToWeb();
		// The server line now holds the Inferno pack next to the 7 Magnets.
		Assert.Contains("eInfernoPack-1-eOuterRimPack-0-|Magnet-7-", File.ReadAllText(SavesFile));

		// a new phone: nothing saved on it, the server keeps what it stored
		File.Delete(PrefsFile);
		Play.Restart();
		// Before the restore finishes, the new phone owns nothing. After it, the pack, its prefs
		// key and the Magnets return, and a further restart keeps the Magnets.
		Assert.False(Game.Instance().GetPurchasesManager().HasInfernoPack());
		Play.Until(Restored);
		Assert.True(Game.Instance().GetPurchasesManager().HasInfernoPack());
		Assert.Contains("GameChunkBought1 = 1", Play.Do("prefs"));
		Assert.Equal(7, Count(InventoryItem.EItemType.Magnet));
		Play.Restart();
		Assert.Equal(7, Count(InventoryItem.EItemType.Magnet));
	}

	[Fact]
	public void ARestoreThatCannotReachTheServerIsTriedAgainAtTheNextStart()
	{
		Play.Fresh();
		// A save is stored for this device, then the prefs are removed so the next boot must
		// restore.
		Play.SavedToWeb();
		File.Delete(PrefsFile);
		// The save server's host is sent to a port with no listener, so the restore fails.
		Environment.SetEnvironmentVariable("WWW_HOST_MAP", "savegames.example=127.0.0.1:1");	// nothing listens there
		GameHost.Boot();
		Play.SavedToWeb();
		// The failed restore leaves the flag at 0, so the next start tries again and completes.
		Assert.False(Restored());
		Play.Restart();
		Play.Until(Restored);
	}

	[Fact]
	public void AStoredSaveComesBackOnAPhoneWhoseDatesHaveDashes()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Saved items carry a date, so this checks that dates written with dashes still read back
		// on restore.
		CultureInfo.CurrentCulture = new CultureInfo("nl-NL");		// dates written as 18-12-2026
		try
		{
			ToStore(1000);
			Play.Do("tap Tab", "frames 5");
			Buy("Magnet", "Space Bucks");
			Play.SavedToWeb();

			File.Delete(PrefsFile);
			Play.Restart();
			Play.Until(Restored);
			Assert.Equal(7, Count(InventoryItem.EItemType.Magnet));
		}
		finally
		{
			// Puts the culture back for the tests that follow.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AMalformedOrEmptySaveFromTheServerChangesNothing()
	{
		// An empty line, text that does not parse, and saves that are off in one part. The parts
		// are the leading number, a non-number flag, and no item part.
		string[] answers = {
			"",
			"garbage",
			"2|eNormalPack-1-eInfernoPack-1-eOuterRimPack-1-|Magnet-9-01/01/2020 00:00:00-",
			"1|eInfernoPack-x-|Magnet-9-01/01/2020 00:00:00-",
			"1|eNormalPack-1-eInfernoPack-1-",
		};
		foreach (string answer in answers)
		{
			// Each round lets the first restore finish, reads Device while the game runs, and
			// deletes the prefs. It writes the answer as this device's save, then restarts.
			Play.Fresh();
			Play.Until(Restored);
			string device = Device;
			File.Delete(PrefsFile);
			File.WriteAllText(SavesFile, device + "\t" + answer + "\n");
			Play.Restart();
			Play.Until(Restored);
			Assert.False(Game.Instance().GetPurchasesManager().HasInfernoPack(), answer);
			Assert.False(Game.Instance().GetPurchasesManager().GetGameChunkPurchased(7), answer);
			// One Magnet is the fresh save's count, so the answer's 9 was not applied.
			Assert.Equal(1, Count(InventoryItem.EItemType.Magnet));
		}
	}
}
