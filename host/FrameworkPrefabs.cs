// The framework prefabs the scripts load with Resources.Load, built in code as the editor held them (blank art):
// the billing plugin's event object, the Tapjoy virtual-goods event object, the save-to-web object, the credits
// screen, the store screen and the title's splash screen.
using UnityEngine;
using B = Host.Build;

namespace Host
{
	public static class FrameworkPrefabs
	{
		public const string SplashPath = "Splash Screens/LorleTec/LorleTecSplashScreen";

		public static void Register()
		{
			Engine.RegisterPrefab("Framework/IABAndroidManager", delegate { return Single<IABAndroidManager>("IABAndroidManager"); });
			Engine.RegisterPrefab("Framework/TapJoyVGManager", delegate { return Single<TJVirtualGoodsStoreManager>("TJVirtualGoodsStoreManager"); });
			Engine.RegisterPrefab("Framework/SaveToWeb", delegate { return Single<SaveToWeb>("SaveToWeb"); });
			Engine.RegisterPrefab("Framework/Credits Screen 4_3", Credits);
			Engine.RegisterPrefab("Framework/StoreScreen", Store);
			// TitleScreen.GetSplashScreenSuffixForPlatform: "_iPad" on a large screen (RFPlatform.IsAndroidPad), else this one
			Engine.RegisterPrefab(SplashPath + "_iPhone_NonRetina", Splash);
			Engine.RegisterPrefab(SplashPath + "_iPad", Splash);
		}

		static GameObject Single<T>(string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.AddComponent<T>();
			return go;
		}

		// The maker's logo and a line of text the title screen fills with its copyright notice.
		static GameObject Splash()
		{
			GameObject root = new GameObject("LorleTecSplashScreen");
			Sprite("Logo", root, 800.0f, 480.0f);
			B.Text("Copyright", root, "");
			return root;
		}

		// The credits: a backdrop that grows, a scrolling list of lines, a resume button, and a giant invisible
		// button that eats taps meant for the screen beneath.
		static GameObject Credits()
		{
			GameObject root = new GameObject("Credits Screen 4_3");
			CreditsScreen credits = root.AddComponent<CreditsScreen>();
			credits.m_fadeOutSprite = Sprite("Credits Fade", root, 800.0f, 480.0f);
			credits.m_backdrop = Sprite("Credits Backdrop", root, 600.0f, 400.0f);
			credits.m_giantInvisibleButton = B.Button("Credits Blocker", root, credits, "OnInvisibleButtonHit");
			credits.m_giantInvisibleButton.SetSize(800.0f, 480.0f);
			credits.m_resumeButton = B.Button("Resume", B.Obj("Resume Spot", root, new Vector3(0.0f, -170.0f, 0.0f)), credits, "OnResumeButtonHit");
			credits.m_resumeButton.SetSize(160.0f, 48.0f);
			credits.m_resumeButton.spriteText = B.Text("Resume Caption", credits.m_resumeButton.gameObject, "Resume");

			UIScrollList list = B.Child<UIScrollList>("Credits List", root);
			string[] lines = { "Credits", "Design", "Programming", "Art", "Music and Sound", "Testing", "Thanks for playing!" };
			for (int i = 0; i < lines.Length; ++i)
			{
				SpriteText line = B.Text("Credits Line " + (i + 1), list.gameObject, lines[i]);
				line.transform.localPosition = new Vector3(0.0f, -40.0f * i, 0.0f);
				list.items.Add(line.gameObject);
			}
			credits.m_scrollList = list;
			return root;
		}

		// The store: three level packs (bought / buy / unavailable), the boosts (consumables, with their Space Bucks
		// costs and the counts owned) behind a tab button, the Space Bucks balance, buying and earning Space Bucks, Back.
		static GameObject Store()
		{
			GameObject root = new GameObject("StoreScreen");
			StoreScreen store = root.AddComponent<StoreScreen>();

			store.m_purchaseLevelPack = B.Caption("Levels", B.Obj("Levels Spot", root, new Vector3(-250.0f, 40.0f, 0.0f)), store, "OnLevelPurchaseHit", "Full Game");
			GameObject labels = Labels(store.m_purchaseLevelPack.m_button);
			store.m_levelPackPurchaseStatusText = B.Text("Levels Status", labels, "");
			store.m_fullGameSpacebucksCost = B.Text("Levels Cost", labels, "");

			store.m_purchaseInfernoPack = B.Caption("Inferno", B.Obj("Inferno Spot", root, new Vector3(0.0f, 40.0f, 0.0f)), store, "OnInfernoPurchaseHit", "Inferno Pack");
			labels = Labels(store.m_purchaseInfernoPack.m_button);
			store.m_infernoPurchaseStatusText = B.Text("Inferno Status", labels, "");
			Cost("Inferno Cost", labels, PurchaseManager.GameChunk.eInfernoPack);

			store.m_purchaseOuterRimPack = B.Caption("OuterRim", B.Obj("OuterRim Spot", root, new Vector3(250.0f, 40.0f, 0.0f)), store, "OnOuterRimPurchaseHit", "Outer Rim Pack");
			labels = Labels(store.m_purchaseOuterRimPack.m_button);
			store.m_outerRimPurchaseStatusText = B.Text("OuterRim Status", labels, "");
			Cost("OuterRim Cost", labels, PurchaseManager.GameChunk.eOuterRimPack);

			store.m_boostButtons = new UIButton[] {
				Boost(root, store, "Invincibility", "OnInvincibilityPurchaseHit", "Invincibility", PurchaseManager.GameChunk.eInvincibility, out store.m_invincibleQuantity),
				Boost(root, store, "Magnet", "OnMagnetPurchaseHit", "Magnet", PurchaseManager.GameChunk.eMagnetPack, out store.m_magnetQuantity),
				Boost(root, store, "ForceField", "OnForceFieldBreakerPurchaseHit", "Force Field Breaker", PurchaseManager.GameChunk.eForceFieldBreaker, out store.m_forceFieldQuantity),
				Boost(root, store, "ScrapMultiplier", "OnScrapMultiplierPurchaseHit", "Scrap Multiplier", PurchaseManager.GameChunk.eScrapMultiplier, out store.m_scrapMultiplierQuantity),
				Boost(root, store, "TenPack", "OnTenPackPurchaseHit", "Boost Pack", PurchaseManager.GameChunk.eConsummablesPack),
			};

			// the tab button's caption names the other tab
			UIButton tab = B.Caption("Tab", B.Obj("Tab Spot", root, new Vector3(0.0f, 180.0f, 0.0f)), store, "OnBoostsHit", "Boosts").m_button;
			store.m_tabState = tab.spriteText;

			B.Text("Space Bucks Label", root, "Space Bucks:");
			store.m_spacebucksText = B.Text("Space Bucks", root, "0");
			B.Caption("BuyBucks", B.Obj("BuyBucks Spot", root, new Vector3(250.0f, -180.0f, 0.0f)), store, "OnBuySpaceBucksHit", "Buy Space Bucks");
			B.Caption("Offers", B.Obj("Offers Spot", root, new Vector3(0.0f, -180.0f, 0.0f)), store, "OnEarnSpaceBucksHit", "Earn Space Bucks");

			store.m_backButton = B.Caption("Back", B.Obj("Back Spot", root, new Vector3(-250.0f, -180.0f, 0.0f)), store, "OnReturnFromStoreHit", "Back");
			return root;
		}

		static UIButton Boost(GameObject root, StoreScreen store, string name, string method, string caption, PurchaseManager.GameChunk chunk)
		{
			UIButton button = B.Caption(name, B.Obj(name + " Spot", root), store, method, caption).m_button;
			Cost(name + " Cost", Labels(button), chunk);
			return button;
		}

		static UIButton Boost(GameObject root, StoreScreen store, string name, string method, string caption, PurchaseManager.GameChunk chunk, out SpriteText count)
		{
			UIButton button = Boost(root, store, name, method, caption, chunk);
			count = B.Text(name + " Owned", button.transform.Find(name + " Labels").gameObject, "x0");
			return button;
		}

		// The texts printed on a pack or boost button, held by a child of it: they show and hide with the button.
		static GameObject Labels(UIButton button)
		{
			return B.Obj(button.name + " Labels", button.gameObject);
		}

		// The Space Bucks price printed on a pack or boost (the normal pack's price is set by the store itself).
		static SpriteText Cost(string name, GameObject parent, PurchaseManager.GameChunk chunk)
		{
			return B.Text(name, parent, PurchaseManager.VGCost[(int)chunk] + " Space Bucks");
		}

		static SimpleSprite Sprite(string name, GameObject parent, float width, float height)
		{
			SimpleSprite sprite = B.Sprite(name, parent);
			sprite.width = width;
			sprite.height = height;
			return sprite;
		}
	}
}
