// The host's menu scenes (MainMenu, SingleEventMenu, Shop, ChampionshipFinish) and the prefabs MainMenu
// instantiates: each scene holds the objects its controller finds by name or dereferences, with blank
// art. A scene's controller is added last, so the objects it finds have woken before it (as their
// Awake runs before a controller can hide them).
using UnityEngine;

public static partial class Host
{
	/// <summary>
	/// The six sports in one fixed order. SingleEventMenu lays its slates out in this order, and a
	/// result row's icon atlas names its entries in it.
	/// </summary>
	static readonly Game.SportType[] Sports =
	{
		Game.SportType.event100meterRace, Game.SportType.eventLongJump, Game.SportType.event110meterHurdles,
		Game.SportType.eventJavelinThrow, Game.SportType.event100meterSwim, Game.SportType.eventWeightLifting
	};

	/// <summary>
	/// Builds the menu prefabs once, then registers four scene builders. Each builder captures
	/// those prefab objects, so every load of MainMenu hands its controller the same prefabs.
	/// </summary>
	static void Menus()
	{
		// Two tunes: MusicManager's shuffle needs two different clips in its playlist.
		AudioClip[] menuMusic = Build.Clips("menu", 2);
		// Three blank clips, music0 to music2, on a MusicPlayer. MainMenu receives the prefab, not
		// a scene object.
		GameObject musicContainer = Engine.BuildPrefab(() =>
		{
			// Menus, sport events, championship finish.
			MusicPlayer player = Build.Node<MusicPlayer>(null, "MusicContainer");
			player.clips = Build.Clips("music", 3);
			return player.gameObject;
		});
		GameObject gameCenterContainer = Engine.BuildPrefab(() => Build.Node<GameCenterContainer>(null, "GameCenterContainer").gameObject);
		// A bare named object with no components beyond its transform.
		GameObject adsAdapter = Engine.BuildPrefab(() => Build.Node(null, "MobclixAndroidAdapter"));
		GameObject houseBanner = Engine.BuildPrefab(() =>
		{
			// Far from the scenes, with its own camera that shows it at the bottom of the screen.
			MeshButton button = Build.MeshButton(null, "InternalBannerAndroid", 0f, -2000f, 320f, 40f);
			// A camera that is not main, so it is not tagged MainCamera. Its local position (0,
			// 140, -100) under the button at (0, -2000) puts it at world y -1860. With size 160 it
			// sees y -2020 to -1700, and the 40-unit banner spans -2020 to -1980, along the bottom
			// edge. The main cameras at y 0 see only -160 to 160.
			Build.Camera(button.transform, "BannerCamera", 0f, 140f, 160f, false);
			InternalBanner banner = button.gameObject.AddComponent<InternalBanner>();
			// One blank texture and one loopback URL, so the two arrays have the same length.
			banner.banners = new Texture2D[] { new Texture2D() };
			banner.urls = new string[] { "http://127.0.0.1/" };
			return button.gameObject;
		});

		// Groups the buttons under MainMenuObjects and SinglePlayerButtons, which hold the names
		// the controller finds. Every x lies within the camera's -240 to 240 and every y within
		// -160 to 160.
		Engine.RegisterScene("MainMenu", () =>
		{
			Transform root = Build.Node(null, "MainMenu").transform;
			Build.Camera(root, "MainCamera", 0f, 0f, 160f, true);
			exSpriteFont coins = Build.Text(root, "Coins", 180f, 140f);
			Transform main = Build.Node(root, "MainMenuObjects").transform;
			Build.SpriteButton(main, "ButtonPlaySolo", 0f, 40f, 160f, 40f);
			Build.SpriteButton(main, "ButtonPlayMulty", 0f, -10f, 160f, 40f);
			Build.SpriteButton(main, "ButtonCredits", 0f, -60f, 160f, 40f);
			Build.SpriteButton(main, "ButtonShop", -180f, 120f, 64f, 32f);
			Build.SpriteButton(main, "Leaderboards", -180f, 70f, 64f, 32f);
			Build.ToggleButton(main, "ButtonFx", -200f, -95f, 48f, 32f, "FxOn", "FxOff");
			Build.ToggleButton(main, "ButtonMusic", -140f, -95f, 48f, 32f, "MusicOn", "MusicOff");
			Transform single = Build.Node(root, "SinglePlayerButtons").transform;
			Build.SpriteButton(single, "ButtonPlay-championship", 0f, 40f, 160f, 40f);
			Build.SpriteButton(single, "ButtonPlay-single", 0f, -10f, 160f, 40f);
			// The key needs a row in the language table, as do all LocalizedText keys here.
			Build.LocalizedText(single, "ContinueText", 0f, 100f, "MAIN_MENU_CONTINUE");
			Build.SpriteButton(single, "ButtonYes", -60f, -60f, 64f, 32f);
			Build.SpriteButton(single, "ButtonNo", 60f, -60f, 64f, 32f);
			Build.SpriteButton(root, "Buttonback", -200f, 130f, 64f, 32f);
			Build.LocalizedText(Build.Node(root, "Credits").transform, "CreditsText", 0f, 0f, "MAIN_MENU_CREDITS");
			MainMenu menu = root.gameObject.AddComponent<MainMenu>();
			// Two clips, music0 and music1 of the menu set, as Build.Clips requires for a
			// playList.
			menu.playList = menuMusic;
			menu.coins = coins;
			menu.musicContainer = musicContainer;
			menu.gameCenterContanier = gameCenterContainer;
			menu.adsPrefabAndroid = adsAdapter;
			menu.internalBannerPrefabAndroid = houseBanner;
		});

		Engine.RegisterScene("SingleEventMenu", () =>
		{
			Transform root = Build.Node(null, "SingleEventMenu").transform;
			Build.Camera(root, "MainCamera", 0f, 0f, 160f, true);
			SelectEventSlate[] slates = new SelectEventSlate[Sports.Length];
			// A grid of three columns and two rows. For example, i = 4 gives x = -160 + 160 * 1 =
			// 0 and y = 50 - 110 * 1 = -60.
			for (int i = 0; i < Sports.Length; i++)
			{
				// A slate is named after its sport, so `touch eventLongJump` plays that event.
				Transform slate = Build.MeshButton(root, Sports[i].ToString(), -160f + 160f * (i % 3), 50f - 110f * (i / 3), 150f, 100f).transform;
				// The sport's name doubles as the language key, so each sport needs its own row in
				// the table.
				Build.LocalizedText(slate, "EventName", 0f, 30f, Sports[i].ToString());
				Build.FixedText(slate, "YourRecord", 0f, 0f);
				Build.FixedText(slate, "WorldRecord", 0f, -30f);
				slates[i] = slate.gameObject.AddComponent<SelectEventSlate>();
				slates[i].sportType = Sports[i];
			}
			SpriteButton back = Build.SpriteButton(root, "ButtonBack", -200f, 130f, 64f, 32f);
			SingleEventMenu menu = root.gameObject.AddComponent<SingleEventMenu>();
			menu.sportEvents = slates;
			menu.back = back;
			// An empty array rather than null, so the controller can loop over it.
			menu.gamecenterButons = new MeshButton[0];
		});

		Engine.RegisterScene("Shop", () =>
		{
			Transform root = Build.Node(null, "Shop").transform;
			Build.Camera(root, "MainCamera", 0f, 0f, 160f, true);
			// A FixedSpriteFont here, whereas MainMenu's coins is a plain exSpriteFont.
			FixedSpriteFont coins = Build.FixedText(root, "Coins", 180f, 140f);
			// Where ShopMenu moves the first pack once the ads are removed.
			MeshButton removeAds = Build.MeshButton(root, "ButtonRemoveAds", -8.134247f, 32.67123f, 140f, 40f);
			MeshButton tier1 = Build.MeshButton(root, "ButtonTier1", -160f, -30f, 140f, 40f);
			MeshButton tier2 = Build.MeshButton(root, "ButtonTier2", 0f, -30f, 140f, 40f);
			MeshButton tier3 = Build.MeshButton(root, "ButtonTier3", 160f, -30f, 140f, 40f);
			MeshButton tier4 = Build.MeshButton(root, "ButtonTier4", 0f, -80f, 140f, 40f);
			SpriteButton back = Build.SpriteButton(root, "ButtonBack", -200f, 130f, 64f, 32f);
			SpriteButton restore = Build.SpriteButton(root, "ButtonRestore", 160f, 100f, 100f, 32f);
			// The banner's texts and its close button, with the close label drawn at the button's
			// own spot (160, 50).
			Transform banner = Build.Node(root, "ShopBanner").transform;
			Build.LocalizedText(banner, "Title", 0f, 80f, "SHOP_MENU_CONTACTING");
			Build.LocalizedText(banner, "Description", 0f, 40f, "SHOP_MENU_CONTACTING_PLEASEWAIT");
			MeshButton close = Build.MeshButton(banner, "ButtonClose", 160f, 50f, 100f, 32f);
			Build.LocalizedText(banner, "ButtomText", 160f, 50f, "SHOP_MENU_PURCHASE_CLOSE");
			// Store and AudioSource go on the root before ShopMenu, keeping the controller last.
			root.gameObject.AddComponent<Store>();
			root.gameObject.AddComponent<AudioSource>();
			ShopMenu shop = root.gameObject.AddComponent<ShopMenu>();
			shop.removeAdsButton = removeAds;
			shop.tier1Button = tier1;
			shop.tier2Button = tier2;
			shop.tier3Button = tier3;
			shop.tier4Button = tier4;
			shop.closeBannerButton = close;
			shop.currentCoins = coins;
			shop.back = back;
			shop.restorePurchases = restore;
			shop.shopBanner = banner.gameObject;
			// A blank clip named purchase.
			shop.purchaseSuccessful = new AudioClip("purchase");
		});

		Engine.RegisterScene("ChampionshipFinish", () =>
		{
			Transform root = Build.Node(null, "ChampionshipFinish").transform;
			Build.Camera(root, "MainCamera", 0f, 0f, 160f, true);
			// The three head titles share one spot and are all made inactive below. The controller
			// receives each of them.
			GameObject winnerTitle = Build.LocalizedText(root, "WinnerTitle", 0f, 140f, "CHAMPIONSHIP_WINNER").gameObject;
			GameObject looserTitle = Build.LocalizedText(root, "LooserTitle", 0f, 140f, "CHAMPIONSHIP_LOOSER").gameObject;
			GameObject gameOverTitle = Build.LocalizedText(root, "GameOverTitle", 0f, 140f, "CHAMPIONSHIP_GAME_OVER").gameObject;
			winnerTitle.active = looserTitle.active = gameOverTitle.active = false;
			// The publicoA animation is not given to the controller; it only sits in the scene.
			Build.Animation(root, "publicoA", 0f, 110f);
			exSpriteAnimation winner = Build.Animation(root, "Winner", -180f, 40f);
			exSpriteAnimation looser = Build.Animation(root, "Looser", 180f, 40f);
			// Not localizable, so the empty text is shown as it stands rather than translated.
			BravoTextEx2D winnerName = Build.BravoText(root, "WinnerName", -180f, 100f, "", false);
			BravoTextEx2D looserName = Build.BravoText(root, "LooserName", 180f, 100f, "", false);
			exSpriteFont winnerScore = Build.Text(root, "WinnerScore", -180f, 80f);
			exSpriteFont looserScore = Build.Text(root, "LooserScore", 180f, 80f);
			exSpriteFont calories = Build.Text(root, "Calories", -180f, -130f);
			// CoinsText sits at (0, 0) under CoinsPanel, which carries the (180, 140) position.
			exSpriteFont coins = Build.Text(Build.Node(root, "CoinsPanel", 180f, 140f).transform, "CoinsText");
			ParticleSystem confetti = Build.Node<ParticleSystem>(root, "Confetti", 0f, 100f);
			// Two row templates, at x -90 and 90, both at y 40, which the controller receives as
			// its examples.
			GameObject winnerRow = ResultRow(root, "WinnerRow", -90f);
			GameObject looserRow = ResultRow(root, "LooserRow", 90f);
			// At y -75, the panel's mark texts end up at world y -75 - 44 = -119. It shares the
			// one Coin prefab.
			MedalsInSportEvents medals = Build.Medals(root, "Medals", 0f, -75f);
			SpriteButton exit = Build.SpriteButton(root, "ButtonExit", 200f, -100f, 64f, 32f);
			ChampionshipFinish finish = root.gameObject.AddComponent<ChampionshipFinish>();
			finish.winnerHeadTitle = winnerTitle;
			finish.looserHeadTitle = looserTitle;
			finish.gameOverHeadTitle = gameOverTitle;
			finish.winnerName = winnerName;
			finish.looserName = looserName;
			finish.winnerScore = winnerScore;
			finish.looserScore = looserScore;
			finish.caloriesLost = calories;
			finish.coinsText = coins;
			finish.winner = winner;
			finish.looser = looser;
			finish.confetti = confetti;
			finish.winnerEventResultExample = winnerRow;
			finish.looserEventResultExample = looserRow;
			finish.medals = medals;
			finish.exitButton = exit;
		});
	}

	/// <summary>
	/// The template of one sport's row of results: icon, name, mark, unit and medal.
	/// </summary>
	static GameObject ResultRow(Transform parent, string name, float x)
	{
		Transform row = Build.Node(parent, name, x, 40f).transform;
		// The icon atlas gets one entry per sport, named in Sports order, and shows entry 0
		// (event100meterRace) until changed.
		string[] sports = new string[Sports.Length];
		for (int i = 0; i < Sports.Length; i++)
		{
			sports[i] = Sports[i].ToString();
		}
		Build.Node<exSprite>(row, "EventIcon", -60f, 0f).SetSprite(Build.Atlas(sports), 0);
		// Localizable with an empty key.
		Build.BravoText(row, "EventName", -20f, 0f, "", true);
		Build.Text(row, "EventResult", 30f, 0f);
		Build.Text(row, "EventUnit", 50f, 0f);
		// Three medal entries in one atlas, starting on the first.
		Build.Node<exSprite>(row, "EventMedal", 70f, 0f).SetSprite(Build.Atlas("medalla_bro_01", "medalla_pla_01", "medalla_oro_01"), 0);
		return row.gameObject;
	}
}
