// The six sport event scenes, built in code when the game loads them: one shared builder makes the
// controller and what it dereferences (the athlete, the starter, the boards, the HUD with its pads,
// scoreboard, power bar, pause menu, start and end screens), and each event adds its own parts and lines.
// The lines are placed so that a steady rhythm of taps (A and B in turn every 0.125 s) gives each event a
// mark within its medal range. Art is blank.
using System;
using UnityEngine;

public static class SportScenes
{
	// Race: the runner starts 6 units behind start.
	public const float RaceFinish = 1900f;
	// Long jump and javelin: the take-off zone runs from minMark - 30 (javelin - 50) to finish.
	public const float JumpMinMark = 745f, JumpBoard = 745f, JumpTenMetres = 829f;
	public const float JavelinMinMark = 650f, JavelinLine = 700f, JavelinHundredMetres = 2100f;
	public const float HurdlesFinish = 2200f, FirstHurdle = 250f, HurdleGap = 190f;
	public const int Hurdles = 10;
	public const float SwimFinish = 900f;
	const float PowerLength = 200f;

	public static void Register()
	{
		Engine.RegisterScene("event100meterRace", () => Race());
		Engine.RegisterScene("eventLongJump", () => LongJump());
		Engine.RegisterScene("event110meterHurdles", () => Hurdles110());
		Engine.RegisterScene("eventJavelinThrow", () => Javelin());
		Engine.RegisterScene("event100meterSwim", () => Swim());
		Engine.RegisterScene("eventWeightLifting", () => WeightLifting());
	}

	//--------------------------
	// EVENTS
	//--------------------------

	static void Race()
	{
		SportEvent100meterRace e = Common<SportEvent100meterRace>(-6f, true);
		e.clock = Board("Clock", hud, -380, 280, DataBoard.Type.Timer, hudCam);
		e.clockFinish = Board("ClockFinish", null, RaceFinish, 60, DataBoard.Type.Timer, null);
		e.start = Node("Start", null, 0, 0, 0);
		e.finish = Node("Finish", null, RaceFinish, 0, 0);
	}

	static void LongJump()
	{
		SportEventLongJump e = Common<SportEventLongJump>(0f, true);
		e.degrees = IndicatorHand();
		e.bestJump = Board("BestJump", hud, 380, 200, DataBoard.Type.Amount, hudCam);
		e.bestJump.amountDecimals = 2;
		e.start = Node("Start", null, 0, 0, 0);
		e.minMark = Node("MinMark", null, JumpMinMark, 0, 0);
		e.finish = Node("Board", null, JumpBoard, 0, 0);
		e.limit10mts = Node("Limit10mts", null, JumpTenMetres, 0, 0);
		e.measurementLineObject = Node("MeasurementLine", e.finish.transform, 0, 0, 0);
		e.measurementLineObject.AddComponent<LineRenderer>();
		e.measurementAudioClip = Clip("measurement");
		e.prota.footprint = Sprite("Footprint", null, 0, 0, 8, 4).gameObject;
		e.prota.sandSplashFX = Engine.BuildPrefab(() => Node("SandSplashFX", null, 0, 0, 0));
		e.prota.sandSplashV2 = Sprite("SandSplash", null, 0, 0, 20, 10).gameObject;
	}

	static void Hurdles110()
	{
		SportEvent110meterHurdles e = Common<SportEvent110meterHurdles>(-6f, true);
		e.clock = Board("Clock", hud, -380, 280, DataBoard.Type.Timer, hudCam);
		e.clockFinish = Board("ClockFinish", null, HurdlesFinish, 60, DataBoard.Type.Timer, null);
		e.start = Node("Start", null, 0, 0, 0);
		e.finish = Node("Finish", null, HurdlesFinish, 0, 0);
		for (int i = 0; i < Hurdles; i++)
			Node("Valla", null, FirstHurdle + i * HurdleGap, 0, 0).tag = "Valla";
		e.prefRaceWall = Engine.BuildPrefab(() =>
		{
			GameObject wall = Node("RaceWall", null, 0, 0, 0);
			RaceWall raceWall = wall.AddComponent<RaceWall>();
			raceWall.wallCollisionClip = Clip("wall");
			BoxCollider box = wall.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0, 1.5f, 0);
			box.size = new Vector3(4, 3, 10);
			Node("Hurdle", wall.transform, 0, 0, 0).AddComponent<Animation>();
			return wall;
		});
	}

	static void Javelin()
	{
		SportEventJavelinThrow e = Common<SportEventJavelinThrow>(0f, true);
		e.degrees = IndicatorHand();
		e.bestThrow = Board("BestThrow", hud, 380, 200, DataBoard.Type.Amount, hudCam);
		e.bestThrow.amountDecimals = 2;
		e.start = Node("Start", null, 0, 0, 0);
		e.minMark = Node("MinMark", null, JavelinMinMark, 0, 0);
		e.finish = Node("FoulLine", null, JavelinLine, 0, 0);
		e.limit100mts = Node("Limit100mts", null, JavelinHundredMetres, 0, 0);
		e.javelin = Sprite("Javelin", null, 20, 35, 40, 2).gameObject;
		e.javelinShadow = Node("JavelinShadow", null, 18, 0, 0);
		e.javelinShadow.AddComponent<MeshRenderer>();
		e.javelinShadowMaterial = new Material((Shader)null);
		e.sandSplash = Sprite("SandSplash", null, 0, 0, 20, 10).gameObject;
		e.flyJavelinAudioClip = Clip("javelin fly");
	}

	static void Swim()
	{
		SportEvent100meterSwim e = Common<SportEvent100meterSwim>(0f, true);
		e.clock = Board("Clock", hud, -380, 280, DataBoard.Type.Timer, hudCam);
		e.start = Node("Start", null, 0, 0, 0);
		e.finish = Node("Finish", null, SwimFinish, 0, 0);
		e.prefabDipFX = Engine.BuildPrefab(() => Node("DipFX", null, 0, 0, 0));
		e.jumpSwAudioClip = Clip("dive");
		e.dipAudioClip = Clip("dip");
		e.breathlessnessAudioClip = Clip("breathless");
		e.breathAudioClip = Clip("breath");
		e.endPoolTouchAudioClip = Clip("wall touch");
		e.prota.bubble = Sprite("Bubble", e.prota.transform, 10, 20, 8, 8).gameObject;
	}

	static void WeightLifting()
	{
		SportEventWeightLifting e = Common<SportEventWeightLifting>(0f, false);
		e.weightIndicator = Board("WeightIndicator", hud, 380, 200, DataBoard.Type.Amount, hudCam);
		e.effortAudioClip = new AudioClip[] { Clip("effort") };
		e.accomplishAudioClip = new AudioClip[] { Clip("accomplish") };
		e.effortExtraAudioClip = Clip("effort extra");
		e.lastEffortAudioClip = Clip("last effort");
		// The marks on the power bar that each phase of a lift must reach.
		float[] levels = { 0.27f, 0.56f, 0.84f };
		e.levelBar = new LineRenderer[3];
		for (int i = 0; i < 3; i++)
			e.levelBar[i] = Node("LevelBar" + i, e.power.transform, levels[i] * PowerLength, 0, 0).AddComponent<LineRenderer>();
		e.prota.swear = Sprite("Swear", e.prota.transform, 0, 20, 6, 6);

		GameObject pesas = Node("Pesas", null, 0, -4.5f, 0);
		e.pesas = pesas.AddComponent<Pesas>();
		e.pesas.barra = Sprite("Barra", null, 0, -4.5f, 60, 4);
		e.pesas.moreWeightAudioClip = Clip("more weight");
		e.pesas.lessWeightAudioClip = Clip("less weight");
		e.pesas.caidaAudioClip = Clip("bar drop");
		Toggle("Plates", pesas.transform, 0, 0, 5);

		GameObject selector = Node("WeightSelector", hud, 0, 0, -10);
		e.weightSelector = selector.AddComponent<WeightSelector>();
		e.weightSelector.slideBar = Bar("WeightBar", selector.transform, -150, 60, 300, Pesas.MIN_WEIGHT, Pesas.MAX_WEIGHT, true);
		e.weightSelector.confirmButton = Button("ConfirmWeightButton", selector.transform, 0, -80, 200, 80);
	}

	//--------------------------
	// SHARED WIRING
	//--------------------------

	/// <summary>
	/// The controller and all it dereferences in every event: cameras, the athlete at protaX on the
	/// ground, the starter, the HUD (HUD_event) with the pads, scoreboard, power bar, clockless boards,
	/// tutorial, pause menu, start and end screens, and the challenges manager.
	/// </summary>
	static T Common<T>(float protaX, bool withStarter) where T : SportEvent
	{
		GameObject mainCamera = Node("Main Camera", null, protaX + 120, 80, -100);
		mainCamera.tag = "MainCamera";
		Camera camera = mainCamera.AddComponent<Camera>();
		camera.orthographicSize = 160;

		// The HUD is far below the track, seen by its own camera, one unit a pixel.
		GameObject hudObject = Node("HUD_event", null, 0, -5000, -100);
		Camera hudCamera = hudObject.AddComponent<Camera>();
		hudCamera.orthographicSize = Screen.height / 2f;
		hudObject.AddComponent<AspectRatioHandler>();
		// Its parts lie 100 units in front of it; screens nearer than the pads, the tutorial nearest.
		hud = Node("HUD", hudObject.transform, 0, 0, 100).transform;
		hudCam = hudCamera;

		// The athlete and the starter come first: the starter's phrases are set in its Start, before the
		// controller's Start makes it speak.
		Prota prota = Athlete(protaX);
		Starter starter = withStarter ? Referee(protaX - 30) : null;
		T e = Node("SportEvent", null, 0, 0, 0).AddComponent<T>();
		e.prota = prota;
		e.starter = starter;
		e.hud = hudObject;
		e.gameCamera = camera;
		e.playList = new AudioClip[] { Clip("event music") };
		e.supportersAudioClip = new AudioClip[] { Clip("crowd") };
		e.supportersGoodAudioClip = new AudioClip[] { Clip("crowd good") };
		e.supportersBadAudioClip = new AudioClip[] { Clip("crowd bad") };
		e.tutorialClickAudioClip = Clip("click");


		InputGame input = Node("InputGame", hud, 0, 0, 0).AddComponent<InputGame>();
		input.cam = hudCamera;
		input.buttonA = Pad("ButtonA", input.transform, -380, -240);
		input.buttonB = Pad("ButtonB", input.transform, -180, -240);
		input.buttonC = Pad("ButtonC", input.transform, 380, -240);

		e.power = Bar("PowerBar", hud, -100, 220, PowerLength, 0, 1, false);
		PauseMenu pauseMenu = PauseMenu(e);
		e.scoreBoard = ScoreBoard(pauseMenu);
		e.tutorial = Sprite("Tutorial", hud, 0, 0, 900, 600).gameObject;
		e.tutorial.transform.localPosition = new Vector3(0, 0, -30);
		e.tutorial.AddComponent<BoxCollider>().size = new Vector3(900, 600, 1);
		e.challengesManager = Node("ChallengesManager", null, 0, 0, 0).AddComponent<ChallengesManager>();

		e.startEventSingleScoreboard = StartScreen<StartEventSingle>("StartEventSingle");
		e.startEventMultiScoreboard = StartScreen<StartEventMulti>("StartEventMulti");
		Transform multi = e.startEventMultiScoreboard.transform;
		FixedText("TableOponent", multi, 200, 100, false);
		foreach (string child in new string[] { "OponentRecordScore", "TotalScoreScoreYou", "TotalScoreScoreOponent" })
			Text(child, multi, 200, 0);
		e.endEventSingleScoreboard = EndSingle(e);
		e.endEventMultiScoreboard = EndMulti(e);
		foreach (MonoBehaviour screen in new MonoBehaviour[] { e.startEventSingleScoreboard, e.startEventMultiScoreboard, e.endEventSingleScoreboard, e.endEventMultiScoreboard, pauseMenu })
			screen.gameObject.SetActiveRecursively(false);
		return e;
	}

	// The scene being built: its HUD camera and the node that holds the HUD's parts.
	static Camera hudCam;
	static Transform hud;

	static Prota Athlete(float x)
	{
		exSprite sprite = Sprite("Prota", null, x, 0, 20, 40);
		BoxCollider box = sprite.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 10, 0);
		box.size = new Vector3(10, 20, 10);
		sprite.gameObject.AddComponent<Rigidbody>();
		Prota prota = sprite.gameObject.AddComponent<Prota>();
		prota.stepAudioClips = new AudioClip[] { Clip("step") };
		prota.sw_armfulAudioClips = new AudioClip[] { Clip("armful") };
		prota.supportersBadAudioClip = new AudioClip[] { Clip("crowd bad") };
		prota.sprintAudioClip = Clip("sprint");
		prota.jumpAudioClip = Clip("jump");
		prota.jumpWallAudioClip = Clip("jump wall");
		prota.sandSplashAudioClip = Clip("sand");
		return prota;
	}

	static Starter Referee(float x)
	{
		Starter starter = Node("Starter", null, x, 0, 0).AddComponent<Starter>();
		starter.sprite = Sprite("Referee", starter.transform, 0, 0, 20, 40);
		starter.background = Sprite("SpeechBubble", starter.transform, 0, 50, 80, 30);
		starter.speech = Board("Speech", starter.transform, 0, 50, DataBoard.Type.List, null);
		foreach (string clip in new string[] { "fire", "voiceReady", "voiceSet", "onYourMarks", "fault", "faultFlag", "validFlag" })
			typeof(Starter).GetField(clip).SetValue(starter, Clip(clip));
		return starter;
	}

	static exSprite Pad(string name, Transform parent, float x, float y)
	{
		exSprite pad = Sprite(name, parent, x, y, 160, 120);
		pad.gameObject.AddComponent<BoxCollider>().size = new Vector3(160, 120, 1);
		return pad;
	}

	static Scoreboard ScoreBoard(PopUp pauseMenu)
	{
		Scoreboard board = Node("ScoreBoard", hud, 0, 260, 0).AddComponent<Scoreboard>();
		Transform t = board.transform;
		board.qualify = Text("Qualify", t, -200, 0);
		board.personalRecord = Text("PersonalRecord", t, -100, 0);
		board.worldRecord = Text("WorldRecord", t, 0, 0);
		board.trie1 = Text("Try1", t, 100, 0);
		board.trie2 = Text("Try2", t, 150, 0);
		board.trie3 = Text("Try3", t, 200, 0);
		board.pauseButton = Button("PauseButton", t, 420, 20, 60, 60);
		board.pauseMenu = pauseMenu;
		board.gameOverSound = Clip("game over");
		return board;
	}

	static PauseMenu PauseMenu(SportEvent e)
	{
		PauseMenu menu = Node("PauseMenu", hud, 0, 0, -20).AddComponent<PauseMenu>();
		Transform t = menu.transform;
		menu.continueButton = Button("ContinueButton", t, 0, 120, 240, 80);
		menu.retry = Button("RetryButton", t, 0, 20, 240, 80);
		menu.exit = Button("ExitButton", t, 0, -80, 240, 80);
		menu.fx = Toggle("FxButton", t, -120, -180, 2);
		menu.music = Toggle("MusicButton", t, 120, -180, 2);
		menu.sportEvent = e;
		return menu;
	}

	static T StartScreen<T>(string name) where T : StartEventSingle
	{
		T screen = Node(name, hud, 0, 0, -10).AddComponent<T>();
		Transform t = screen.transform;
		screen.startEventButton = Button("StartButton", t, 0, -220, 240, 80);
		screen.medals = Medals(t);
		FixedText("EventName", t, 0, 200, true);
		foreach (string child in new string[] { "PersonalRecordScore", "QualifyScore", "WorldRecordScore" })
			Text(child, t, -200, 0);
		return screen;
	}

	static EndEventSingle EndSingle(SportEvent e)
	{
		EndEventSingle screen = Node("EndEventSingle", hud, 0, 0, -10).AddComponent<EndEventSingle>();
		Transform t = screen.transform;
		screen.medals = Medals(t);
		screen.coinsText = Text("Coins", t, 380, 260);
		screen.exitButton = Button("ExitButton", t, -150, -220, 240, 80);
		screen.nextButton = Button("NextButton", t, 150, -220, 240, 80);
		screen.sportEvent = e;
		screen.newPersonalRecordSound = Clip("personal record");
		screen.newWorldRecordSound = Clip("world record");
		FixedText("EventName", t, 0, 200, true);
		foreach (string child in new string[] { "EventScore", "PersonalRecordScore", "PersonalRecordStar", "WorldRecordScore", "WorldRecordStar" })
			Text(child, t, -200, 0);
		return screen;
	}

	static EndEventMulti EndMulti(SportEvent e)
	{
		EndEventMulti screen = Node("EndEventMulti", hud, 0, 0, -10).AddComponent<EndEventMulti>();
		Transform t = screen.transform;
		screen.medals = Medals(t);
		screen.coinsText = Text("Coins", Node("CoinsTray", t, 380, 260, 0).transform, 0, 0);
		screen.retryCoinsText = Text("RetryCoins", Node("RetryPrice", t, 150, -160, 0).transform, 0, 0);
		screen.exitButton = Button("ExitButton", t, -150, -220, 240, 80);
		screen.retryButton = Button("RetryButton", t, 150, -220, 240, 80);
		screen.sportEvent = e;
		screen.newPersonalRecordSound = Clip("personal record");
		screen.newWorldRecordSound = Clip("world record");
		FixedText("EventName", t, 0, 200, true);
		FixedText("TableOponent", t, 200, 100, false);
		foreach (string child in new string[] { "PersonalRecordStar", "WorldRecordStar", "PersonalRecordScore", "OponentRecordScore",
			"CurrentEventRunYouScore", "CurrentEventRunOponentScore", "CurrentEventScoreYOUScore", "CurrentEventScoreOponentScore",
			"TotalScoreScoreYou", "TotalScoreScoreOponent", "WorldRecordScore" })
			Text(child, t, -200, 0);
		return screen;
	}

	/// <summary>The medal table: three medals, their coins and marks (each mark with its Unit), and the coin prefab.</summary>
	static MedalsInSportEvents Medals(Transform parent)
	{
		MedalsInSportEvents medals = Node("Medals", parent, 0, 80, 0).AddComponent<MedalsInSportEvents>();
		Transform t = medals.transform;
		string[] names = { "Bronze", "Silver", "Gold" };
		for (int i = 0; i < 3; i++)
		{
			exSpriteAnimation medal = Sprite(names[i] + "Medal", t, -150 + 150 * i, 0, 60, 60).spanim;
			exSpriteFont coins = Text(names[i] + "Coins", t, -150 + 150 * i, -50);
			exSpriteFont mark = Text(names[i] + "Time", t, -150 + 150 * i, -80);
			Text("Unit", mark.transform, 40, 0);
			typeof(MedalsInSportEvents).GetField(names[i].ToLower() + "Medal").SetValue(medals, medal);
			typeof(MedalsInSportEvents).GetField(names[i].ToLower() + "Coins").SetValue(medals, coins);
			typeof(MedalsInSportEvents).GetField(names[i].ToLower() + "Time").SetValue(medals, mark);
		}
		medals.collectableCoin = CoinPrefab();
		return medals;
	}

	static Rigidbody coinPrefab;

	/// <summary>Built once for the engine's run (an engine reset destroys it).</summary>
	static Rigidbody CoinPrefab()
	{
		if (coinPrefab == null)
			coinPrefab = Engine.BuildPrefab(() =>
			{
				MeshButton coin = Button("CollectableCoin", null, 0, 0, 40, 40);
				coin.gameObject.tag = "Coin";
				coin.gameObject.AddComponent<Rigidbody>();
				coin.gameObject.AddComponent<CollectableCoin>().soundTake = Clip("coin");
				Flickering flicker = coin.gameObject.AddComponent<Flickering>();
				flicker.timeOn = 0.2f;
				flicker.timeOff = 0.1f;
				flicker.enabled = false;
				return coin.gameObject;
			}).GetComponent<Rigidbody>();
		return coinPrefab;
	}

	//--------------------------
	// PARTS
	//--------------------------

	static GameObject Node(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static exSprite Sprite(string name, Transform parent, float x, float y, float width, float height)
	{
		exSprite sprite = Node(name, parent, x, y, 0).AddComponent<exSprite>();
		sprite.gameObject.AddComponent<exSpriteAnimation>();
		sprite.width = width;
		sprite.height = height;
		return sprite;
	}

	static exSpriteFont Text(string name, Transform parent, float x, float y)
	{
		return Node(name, parent, x, y, 0).AddComponent<exSpriteFont>();
	}

	/// <summary>A text the code sets through FixedSpriteFont, and through the language table when localizable.</summary>
	static void FixedText(string name, Transform parent, float x, float y, bool localizable)
	{
		exSpriteFont text = Text(name, parent, x, y);
		text.gameObject.AddComponent<FixedSpriteFont>();
		if (localizable) text.gameObject.AddComponent<LocalizableFixedText>();
	}

	static MeshButton Button(string name, Transform parent, float x, float y, float width, float height)
	{
		MeshButton button = Sprite(name, parent, x, y, width, height).gameObject.AddComponent<MeshButton>();
		button.GetComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return button;
	}

	static ToggleSpriteButton Toggle(string name, Transform parent, float x, float y, int states)
	{
		ToggleSpriteButton toggle = Sprite(name, parent, x, y, 60, 60).gameObject.AddComponent<ToggleSpriteButton>();
		toggle.gameObject.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		// The atlas is blank but names the states, so each state has a sprite to show.
		exAtlas atlas = ScriptableObject.CreateInstance<exAtlas>();
		atlas.elements = new exAtlas.Element[states];
		toggle.buttonStates = new SpriteInfo[states];
		for (int i = 0; i < states; i++)
		{
			atlas.elements[i] = new exAtlas.Element { name = name + i };
			toggle.buttonStates[i] = new SpriteInfo { name = name + i, atlas = atlas };
		}
		return toggle;
	}

	/// <summary>A board with its text child, facing cam (the main camera when null).</summary>
	static DataBoard Board(string name, Transform parent, float x, float y, DataBoard.Type type, Camera cam)
	{
		DataBoard board = Node(name, parent, x, y, 0).AddComponent<DataBoard>();
		board.type = type;
		board.cam = cam;
		Text("Text", board.transform, 0, 0);
		return board;
	}

	static DataBoard IndicatorHand()
	{
		DataBoard degrees = Board("Degrees", hud, 300, 0, DataBoard.Type.IndicatorHand, hudCam);
		Node("Hand", degrees.transform, 0, 0, 0).AddComponent<LineRenderer>();
		return degrees;
	}

	/// <summary>A slide bar of the given length along x, its anchor at its left end.</summary>
	static SlideBar Bar(string name, Transform parent, float x, float y, float length, float min, float max, bool dragable)
	{
		SlideBar bar = Node(name, parent, x, y, 0).AddComponent<SlideBar>();
		SlideBarDragableAnchor anchor = Node("Anchor", bar.transform, 0, 0, -1).AddComponent<SlideBarDragableAnchor>();
		if (dragable) anchor.gameObject.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
		bar.dragableAnchor = anchor;
		bar.movementAxis = Vector3.right;
		bar.maxDistance = length;
		bar.minValue = min;
		bar.maxValue = max;
		return bar;
	}

	static AudioClip Clip(string name) { return new AudioClip(name); }
}
