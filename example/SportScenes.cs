// The host's six sport event scenes: one shared builder makes what every event's controller dereferences
// (the athlete, the starter, the HUD_event camera with the pads, scoreboard, power bar, tutorial, pause
// menu, start and end screens, the challenges manager) and each event adds its own parts and lines, then
// the controller, last. The world runs along x from 0 with the athlete on the ground (y = 0); the HUD lies
// far below it, seen by its own camera, one unit a pixel, its controls above the bottom 80 pixels where the
// house banner shows. The lines are placed so that a steady rhythm of taps (A and B in turn, one every
// 0.125 s) gives each event a mark within its medal range.
using UnityEngine;

public static partial class Host
{
	// Race: from the start line (x = 0, the runner 6 units behind it) to the finish.
	const float RaceFinish = 1900f;
	// Long jump and javelin: the run-up zone, where C takes off or throws, runs from the minimum mark less
	// 30 (javelin 50) to the board or the foul line; the jump is measured to the board's 10 m mark, the
	// throw to the foul line's 100 m mark.
	const float JumpMinMark = 760f, JumpBoard = 760f, JumpTenMetres = 832f;
	/// <summary>
	/// The foul line lies 60 units past the javelin's minimum mark, and the 100 m mark lies 1207
	/// units past the foul line.
	/// </summary>
	const float JavelinMinMark = 660f, JavelinFoulLine = 720f, JavelinHundredMetres = 1927f;
	// Hurdles: ten hurdles (tagged Valla), each 3 units high, that the jump's arc clears.
	const float HurdlesFinish = 2200f, FirstHurdle = 250f, HurdleGap = 190f;
	// Swim: the wall is touched 26 units before the finish mark.
	const float SwimFinish = 750f;
	/// <summary>
	/// This is the power bar's length in HUD units, which is one pixel each. EventScene uses it as
	/// the bar's maxDistance, and the weight lifting places its level marks at fractions of it.
	/// </summary>
	const float PowerBarLength = 200f;

	/// <summary>
	/// Each scene name is tied to the builder that fills that scene; the names match the
	/// Game.SportType members passed to each EventScene.
	/// </summary>
	static void SportEvents()
	{
		Engine.RegisterScene("event100meterRace", Race);
		Engine.RegisterScene("eventLongJump", LongJump);
		Engine.RegisterScene("event110meterHurdles", Hurdles);
		Engine.RegisterScene("eventJavelinThrow", Javelin);
		Engine.RegisterScene("event100meterSwim", Swim);
		Engine.RegisterScene("eventWeightLifting", WeightLifting);
	}

	static void Race()
	{
		// The runner stands at x = -6, so the main camera is centred at 114 and the starter stands
		// at -36.
		EventScene scene = new EventScene(Game.SportType.event100meterRace, -6f, true);
		// The race keeps two clocks: one on the HUD, parented to hud so it gets the HUD camera,
		// and one in the world at the finish line, 60 units up.
		DataBoard clock = scene.Board(scene.hud, "Clock", -380f, 280f, DataBoard.Type.Timer);
		DataBoard clockFinish = scene.Board(null, "ClockFinish", RaceFinish, 60f, DataBoard.Type.Timer);
		SportEvent100meterRace race = scene.Controller<SportEvent100meterRace>();
		race.clock = clock;
		race.clockFinish = clockFinish;
		race.start = Build.Node(null, "Start");
		race.finish = Build.Node(null, "Finish", RaceFinish);
	}

	static void LongJump()
	{
		EventScene scene = new EventScene(Game.SportType.eventLongJump, 0f, true);
		// This is the dial board that the controller receives as its degrees field; long jump and
		// javelin build the same dial.
		DataBoard degrees = scene.IndicatorHand();
		DataBoard bestJump = scene.Board(scene.hud, "BestJump", 380f, 200f, DataBoard.Type.Amount);
		// Two decimals make the best jump show as a mark with hundredths.
		bestJump.amountDecimals = 2;
		GameObject board = Build.Node(null, "Board", JumpBoard);
		// The measurement line is a child of the board node, so it moves with the board that the
		// controller holds as its finish.
		GameObject line = Build.Node(board.transform, "MeasurementLine");
		line.AddComponent<LineRenderer>();
		scene.prota.footprint = Build.Animation(null, "Footprint").gameObject;
		scene.prota.sandSplashFX = Engine.BuildPrefab(() => Build.Node(null, "SandSplashFX"));
		scene.prota.sandSplashV2 = Build.Animation(null, "SandSplash").gameObject;
		SportEventLongJump jump = scene.Controller<SportEventLongJump>();
		jump.degrees = degrees;
		jump.bestJump = bestJump;
		jump.start = Build.Node(null, "Start");
		jump.minMark = Build.Node(null, "MinMark", JumpMinMark);
		// The board at 760 coincides with JumpMinMark, so the run-up zone ends where the minimum
		// mark lies, and the 10 m mark is 72 units beyond it.
		jump.finish = board;
		jump.limit10mts = Build.Node(null, "Limit10mts", JumpTenMetres);
		jump.measurementLineObject = line;
		jump.measurementAudioClip = new AudioClip("measurement");
	}

	static void Hurdles()
	{
		// This is the same start layout as the race: the runner stands 6 units behind x = 0, with
		// a starter.
		EventScene scene = new EventScene(Game.SportType.event110meterHurdles, -6f, true);
		DataBoard clock = scene.Board(scene.hud, "Clock", -380f, 280f, DataBoard.Type.Timer);
		DataBoard clockFinish = scene.Board(null, "ClockFinish", HurdlesFinish, 60f, DataBoard.Type.Timer);
		// The hurdles stand at 250, 440, … up to 250 + 9 × 190 = 1960, which leaves 240 units
		// clear before the finish at 2200.
		for (int i = 0; i < 10; i++)
		{
			Build.Node(null, "Valla", FirstHurdle + i * HurdleGap).tag = "Valla";
		}
		SportEvent110meterHurdles hurdles = scene.Controller<SportEvent110meterHurdles>();
		hurdles.clock = clock;
		hurdles.clockFinish = clockFinish;
		hurdles.start = Build.Node(null, "Start");
		hurdles.finish = Build.Node(null, "Finish", HurdlesFinish);
		// Every hurdle wall is made from this prefab. Its trigger box spans y 0 to 3, matching the
		// 3-unit hurdle height. It is 4 units thick along x and 10 deep along z. As a trigger it
		// reports the athlete without stopping him.
		hurdles.prefRaceWall = Engine.BuildPrefab(() =>
		{
			RaceWall wall = Build.Node<RaceWall>(null, "RaceWall");
			wall.wallCollisionClip = new AudioClip("wall");
			BoxCollider box = wall.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0f, 1.5f, 0f);
			box.size = new Vector3(4f, 3f, 10f);
			Build.Node<Animation>(wall.transform, "Hurdle");
			return wall.gameObject;
		});
	}

	static void Javelin()
	{
		EventScene scene = new EventScene(Game.SportType.eventJavelinThrow, 0f, true);
		DataBoard degrees = scene.IndicatorHand();
		DataBoard bestThrow = scene.Board(scene.hud, "BestThrow", 380f, 200f, DataBoard.Type.Amount);
		bestThrow.amountDecimals = 2;
		// The javelin sprite starts at (20, 35), above and ahead of the thrower at x = 0. Its
		// shadow stays on the ground at x = 18.
		GameObject javelin = Build.Sprite(null, "Javelin", 20f, 35f).gameObject;
		GameObject shadow = Build.Node<MeshRenderer>(null, "JavelinShadow", 18f).gameObject;
		GameObject sandSplash = Build.Animation(null, "SandSplash").gameObject;
		SportEventJavelinThrow throwing = scene.Controller<SportEventJavelinThrow>();
		throwing.degrees = degrees;
		throwing.bestThrow = bestThrow;
		throwing.start = Build.Node(null, "Start");
		throwing.minMark = Build.Node(null, "MinMark", JavelinMinMark);
		throwing.finish = Build.Node(null, "FoulLine", JavelinFoulLine);
		throwing.limit100mts = Build.Node(null, "Limit100mts", JavelinHundredMetres);
		throwing.javelin = javelin;
		throwing.javelinShadow = shadow;
		throwing.javelinShadowMaterial = new Material((Shader)null);
		throwing.sandSplash = sandSplash;
		throwing.flyJavelinAudioClip = new AudioClip("javelin flight");
	}

	static void Swim()
	{
		EventScene scene = new EventScene(Game.SportType.event100meterSwim, 0f, true);
		DataBoard clock = scene.Board(scene.hud, "Clock", -380f, 280f, DataBoard.Type.Timer);
		// The bubble is parented to the athlete, so it follows him along the pool at a fixed
		// offset of (10, 20).
		scene.prota.bubble = Build.Animation(scene.prota.transform, "Bubble", 10f, 20f).gameObject;
		SportEvent100meterSwim swim = scene.Controller<SportEvent100meterSwim>();
		swim.clock = clock;
		swim.start = Build.Node(null, "Start");
		swim.finish = Build.Node(null, "Finish", SwimFinish);
		swim.prefabDipFX = Engine.BuildPrefab(() => Build.Node(null, "DipFX"));
		swim.jumpSwAudioClip = new AudioClip("dive");
		swim.dipAudioClip = new AudioClip("dip");
		swim.breathlessnessAudioClip = new AudioClip("breathless");
		swim.breathAudioClip = new AudioClip("breath");
		swim.endPoolTouchAudioClip = new AudioClip("wall touch");
	}

	static void WeightLifting()
	{
		// Weight lifting has no starter, so EventScene leaves its starter null and the controller
		// receives null.
		EventScene scene = new EventScene(Game.SportType.eventWeightLifting, 0f, false);
		DataBoard weight = scene.Board(scene.hud, "WeightIndicator", 380f, 200f, DataBoard.Type.Amount);
		// The marks on the power bar that the phases of a lift must reach.
		float[] levels = { 0.27f, 0.56f, 0.84f };
		LineRenderer[] levelBars = new LineRenderer[levels.Length];
		for (int i = 0; i < levels.Length; i++)
		{
			// The marks are children of the power bar at 0.27 × 200 = 54, 0.56 × 200 = 112 and
			// 0.84 × 200 = 168 along it.
			levelBars[i] = Build.Node<LineRenderer>(scene.power.transform, "LevelBar" + i, levels[i] * PowerBarLength);
		}
		scene.prota.swear = Build.Animation(scene.prota.transform, "Swear", 0f, 20f).GetComponent<exSprite>();
		// The bar rests where its lowest frame puts it; the plates show the weight.
		Pesas pesas = Build.Node<Pesas>(null, "Pesas", 0f, -4.5f);
		// The bar sprite is not a child of Pesas. It is placed separately at the same point and
		// reaches Pesas only through the barra field.
		pesas.barra = Build.Sprite(null, "Barra", 0f, -4.5f);
		pesas.moreWeightAudioClip = new AudioClip("more weight");
		pesas.lessWeightAudioClip = new AudioClip("less weight");
		pesas.caidaAudioClip = new AudioClip("bar drop");
		// The plates toggle has five named frames, plates0 to plates4.
		Build.ToggleButton(pesas.transform, "Plates", 0f, 0f, 60f, 20f, "plates0", "plates1", "plates2", "plates3", "plates4");
		WeightSelector selector = Build.Node<WeightSelector>(scene.hud, "WeightSelector");
		// The selector's bar starts at -150 and runs 300 units, so it is centred on the selector.
		// It spans Pesas.MIN_WEIGHT to MAX_WEIGHT and is dragable, so its anchor gets a box to
		// touch.
		selector.slideBar = scene.Bar(selector.transform, "WeightBar", -150f, 60f, 300f, Pesas.MIN_WEIGHT, Pesas.MAX_WEIGHT, true);
		selector.confirmButton = Build.MeshButton(selector.transform, "ConfirmWeightButton", 0f, -80f, 200f, 80f);
		SportEventWeightLifting lifting = scene.Controller<SportEventWeightLifting>();
		lifting.weightIndicator = weight;
		lifting.weightSelector = selector;
		lifting.pesas = pesas;
		lifting.levelBar = levelBars;
		lifting.effortAudioClip = Build.Clips("effort", 1);
		lifting.accomplishAudioClip = Build.Clips("accomplish", 1);
		lifting.effortExtraAudioClip = new AudioClip("effort extra");
		lifting.lastEffortAudioClip = new AudioClip("last effort");
	}

	/// <summary>
	/// The parts every sport scene holds. The constructor builds them; Controller adds the event's
	/// controller after everything else (so the starter has set its phrases when the controller starts)
	/// and wires it to them.
	/// </summary>
	sealed class EventScene
	{
		/// <summary>
		/// This is the HUD root at y = -5000. Boards parented to it get the HUD camera, and the
		/// pads, power bar and screens hang under it.
		/// </summary>
		public readonly Transform hud;
		public readonly Prota prota;
		public readonly SlideBar power;
		readonly Game.SportType sport;
		readonly Camera mainCamera, hudCamera;
		/// <summary>
		/// This field stays null when the scene is built without a starter.
		/// </summary>
		readonly Starter starter;
		readonly Scoreboard scoreBoard;
		readonly PauseMenu pauseMenu;
		readonly GameObject tutorial;
		readonly ChallengesManager challenges;
		readonly StartEventSingle startSingle;
		readonly StartEventMulti startMulti;
		readonly EndEventSingle endSingle;
		readonly EndEventMulti endMulti;

		/// <summary>
		/// The cameras and hud must exist before the rest, because Pad, Bar, Board and the screen
		/// builders parent to hud or use hudCamera.
		/// </summary>
		public EventScene(Game.SportType sport, float protaX, bool withStarter)
		{
			this.sport = sport;
			// The main camera is centred 120 units ahead of the athlete, for example at 120 in the
			// long jump.
			mainCamera = Build.Camera(null, "Main Camera", protaX + 120f, 80f, 160f, true);
			// The HUD camera's size is half the screen height, which makes one unit one pixel; for
			// example, a 640-pixel-high screen gives 320.
			hudCamera = Build.Camera(null, "HUD_event", 0f, -5000f, Screen.height / 2f, false);
			hudCamera.gameObject.AddComponent<AspectRatioHandler>();
			hud = Build.Node(null, "HUD", 0f, -5000f).transform;

			prota = Athlete(protaX);
			if (withStarter)
			{
				starter = Referee(protaX - 30f);
			}
			InputGame input = Build.Node<InputGame>(hud, "InputGame");
			input.cam = hudCamera;
			// All three pads sit at y = -170 with 120-high boxes, so each spans -230 to -110. On a
			// 640-pixel screen, whose bottom is at -320, that keeps them 90 pixels above the
			// bottom.
			input.buttonA = Pad("ButtonA", -380f);
			input.buttonB = Pad("ButtonB", -180f);
			input.buttonC = Pad("ButtonC", 380f);
			power = Bar(hud, "PowerBar", -100f, 220f, PowerBarLength, 0f, 1f, false);
			// PauseMenu must be built before ScoreBoard, because ScoreBoard copies pauseMenu into
			// the scoreboard; built later, that field would be null.
			pauseMenu = PauseMenu();
			scoreBoard = ScoreBoard();
			tutorial = Build.Sprite(hud, "Tutorial").gameObject;
			challenges = Build.Node<ChallengesManager>(null, "ChallengesManager");
			startSingle = StartScreen<StartEventSingle>("StartEventSingle");
			startMulti = StartScreen<StartEventMulti>("StartEventMulti");
			// Only the multiplayer start screen gets the opponent table and the total score texts.
			Build.FixedText(startMulti.transform, "TableOponent", 200f, 100f);
			foreach (string name in new string[] { "OponentRecordScore", "TotalScoreScoreYou", "TotalScoreScoreOponent" })
			{
				Build.Text(startMulti.transform, name, 200f, 0f);
			}
			endSingle = EndSingle();
			endMulti = EndMulti();
			// All five screens start hidden. EndEventSingle.Launch, for one, turns its screen back
			// on with SetActiveRecursively(true) when it is shown.
			foreach (Component screen in new Component[] { startSingle, startMulti, endSingle, endMulti, pauseMenu })
			{
				screen.gameObject.SetActiveRecursively(false);
			}
		}

		public T Controller<T>() where T : SportEvent
		{
			// Every controller's node is named SportEvent, whatever its type.
			T e = Build.Node<T>(null, "SportEvent");
			e.playList = Build.Clips("event music", 2);
			e.hud = hudCamera.gameObject;
			e.gameCamera = mainCamera;
			e.prota = prota;
			e.starter = starter;
			e.scoreBoard = scoreBoard;
			e.power = power;
			e.tutorial = tutorial;
			e.challengesManager = challenges;
			e.startEventSingleScoreboard = startSingle;
			e.startEventMultiScoreboard = startMulti;
			e.endEventSingleScoreboard = endSingle;
			e.endEventMultiScoreboard = endMulti;
			e.supportersAudioClip = Build.Clips("crowd", 1);
			e.supportersGoodAudioClip = Build.Clips("crowd good", 1);
			e.supportersBadAudioClip = Build.Clips("crowd bad", 1);
			e.tutorialClickAudioClip = new AudioClip("click");
			// The back links must be set before any screen is launched. EndEventSingle calls
			// sportEvent.GameOver while launching, and its exit and next buttons call
			// sportEvent.Exit and Next.
			pauseMenu.sportEvent = e;
			endSingle.sportEvent = e;
			endMulti.sportEvent = e;
			return e;
		}

		/// <summary>
		/// A board with its text; one in the world faces the main camera, one on the HUD its camera.
		/// </summary>
		public DataBoard Board(Transform parent, string name, float x, float y, DataBoard.Type type)
		{
			DataBoard board = Build.Node<DataBoard>(parent, name, x, y);
			board.type = type;
			// For example, the race's Clock on the HUD gets hudCamera, while ClockFinish, built
			// with a null parent, gets no camera.
			board.cam = parent == null ? null : hudCamera;
			// Each board's text is a child named Text, and the starter's speech board follows the
			// same layout.
			Build.Text(board.transform, "Text");
			return board;
		}

		public DataBoard IndicatorHand()
		{
			// The dial sits at (300, 0) on the HUD, and its hand is a line renderer child.
			DataBoard degrees = Board(hud, "Degrees", 300f, 0f, DataBoard.Type.IndicatorHand);
			Build.Node<LineRenderer>(degrees.transform, "Hand");
			return degrees;
		}

		/// <summary>
		/// A slide bar of that length along x from its anchor; a dragable one has a box to touch.
		/// </summary>
		public SlideBar Bar(Transform parent, string name, float x, float y, float length, float min, float max, bool dragable)
		{
			SlideBar bar = Build.Node<SlideBar>(parent, name, x, y);
			// Every bar gets an anchor child, but only a dragable one gets the 40 by 40 box, the
			// same kind of box Pad gives each touch pad.
			bar.dragableAnchor = Build.Node<SlideBarDragableAnchor>(bar.transform, "Anchor");
			if (dragable)
			{
				Build.Box(bar.dragableAnchor.gameObject, 40f, 40f);
			}
			bar.movementAxis = Vector3.right;
			bar.maxDistance = length;
			bar.minValue = min;
			bar.maxValue = max;
			return bar;
		}

		static Prota Athlete(float x)
		{
			GameObject go = Build.Animation(null, "Prota", x).gameObject;
			// The box is 10 wide and 20 tall and centred 10 up, so it spans y 0 to 20 from the
			// ground line.
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 10f, 0f);
			box.size = new Vector3(10f, 20f, 10f);
			// In Unity, trigger contacts such as the race walls' need a rigidbody on one of the
			// two objects, and the walls carry none.
			go.AddComponent<Rigidbody>();
			Prota prota = go.AddComponent<Prota>();
			prota.stepAudioClips = Build.Clips("step", 2);
			prota.sw_armfulAudioClips = Build.Clips("armful", 2);
			prota.supportersBadAudioClip = Build.Clips("crowd bad", 1);
			prota.sprintAudioClip = new AudioClip("sprint");
			prota.jumpAudioClip = new AudioClip("jump");
			prota.jumpWallAudioClip = new AudioClip("jump wall");
			prota.sandSplashAudioClip = new AudioClip("sand");
			return prota;
		}

		static Starter Referee(float x)
		{
			// The starter stands 30 units behind the athlete, and both the speech bubble and the
			// speech board sit 50 units above it.
			Starter starter = Build.Node<Starter>(null, "Starter", x);
			starter.sprite = Build.Animation(starter.transform, "Referee").GetComponent<exSprite>();
			starter.background = Build.Sprite(starter.transform, "SpeechBubble", 0f, 50f);
			starter.speech = Build.Node<DataBoard>(starter.transform, "Speech", 0f, 50f);
			// The speech board is a List board, unlike the Timer and Amount boards the events
			// build.
			starter.speech.type = DataBoard.Type.List;
			Build.Text(starter.speech.transform, "Text");
			starter.fire = new AudioClip("fire");
			starter.voiceReady = new AudioClip("ready");
			starter.voiceSet = new AudioClip("set");
			starter.onYourMarks = new AudioClip("on your marks");
			starter.fault = new AudioClip("fault");
			starter.faultFlag = new AudioClip("fault flag");
			starter.validFlag = new AudioClip("valid flag");
			return starter;
		}

		exSprite Pad(string name, float x)
		{
			exSprite pad = Build.Sprite(hud, name, x, -170f);
			// Each pad is 160 by 120. Its box is the collider that InputHandler's rays test when
			// picking the control under a finger.
			Build.Box(pad.gameObject, 160f, 120f);
			return pad;
		}

		Scoreboard ScoreBoard()
		{
			// The scoreboard sits at y = 260 near the HUD top, with its three tries at x 100, 150
			// and 200, and the pause button at the right edge, x = 420.
			Scoreboard board = Build.Node<Scoreboard>(hud, "ScoreBoard", 0f, 260f);
			Transform t = board.transform;
			board.qualify = Build.Text(t, "Qualify", -200f, 0f);
			board.personalRecord = Build.Text(t, "PersonalRecord", -100f, 0f);
			board.worldRecord = Build.Text(t, "WorldRecord", 0f, 0f);
			board.trie1 = Build.Text(t, "Try1", 100f, 0f);
			board.trie2 = Build.Text(t, "Try2", 150f, 0f);
			board.trie3 = Build.Text(t, "Try3", 200f, 0f);
			board.pauseButton = Build.MeshButton(t, "PauseButton", 420f, 20f, 60f, 60f);
			board.pauseMenu = pauseMenu;
			board.gameOverSound = new AudioClip("game over");
			return board;
		}

		PauseMenu PauseMenu()
		{
			PauseMenu menu = Build.Node<PauseMenu>(hud, "PauseMenu");
			Transform t = menu.transform;
			menu.continueButton = Build.MeshButton(t, "ContinueButton", 0f, 120f, 240f, 80f);
			menu.retry = Build.MeshButton(t, "RetryButton", 0f, 20f, 240f, 80f);
			menu.exit = Build.MeshButton(t, "ExitButton", 0f, -80f, 240f, 80f);
			// The effects and music toggles each have two named frames, an on state and an off
			// state.
			menu.fx = Build.ToggleButton(t, "FxButton", -120f, -180f, 60f, 60f, "FxOn", "FxOff");
			menu.music = Build.ToggleButton(t, "MusicButton", 120f, -180f, 60f, 60f, "MusicOn", "MusicOff");
			return menu;
		}

		T StartScreen<T>(string name) where T : StartEventSingle
		{
			T screen = Build.Node<T>(hud, name);
			Transform t = screen.transform;
			screen.startEventButton = Build.MeshButton(t, "StartButton", 0f, -190f, 240f, 80f);
			screen.medals = Build.Medals(t, "Medals", 0f, 80f);
			// The key is the sport's enum name, for example eventLongJump, the same key
			// EndEventSingle sets on its EventName child.
			Build.LocalizedText(t, "EventName", 0f, 200f, sport.ToString());
			foreach (string child in new string[] { "PersonalRecordScore", "QualifyScore", "WorldRecordScore" })
			{
				Build.Text(t, child, -200f, 0f);
			}
			return screen;
		}

		EndEventSingle EndSingle()
		{
			EndEventSingle screen = Build.Node<EndEventSingle>(hud, "EndEventSingle");
			Transform t = screen.transform;
			screen.medals = Build.Medals(t, "Medals", 0f, 80f);
			screen.coinsText = Build.Text(t, "Coins", 380f, 260f);
			screen.exitButton = Build.MeshButton(t, "ExitButton", -150f, -190f, 240f, 80f);
			screen.nextButton = Build.MeshButton(t, "NextButton", 150f, -190f, 240f, 80f);
			screen.newPersonalRecordSound = new AudioClip("personal record");
			screen.newWorldRecordSound = new AudioClip("world record");
			Build.LocalizedText(t, "EventName", 0f, 200f, sport.ToString());
			// EndEventSingle finds these children by name with FindChild, so renaming one here
			// breaks its lookups.
			foreach (string child in new string[] { "EventScore", "PersonalRecordScore", "WorldRecordScore" })
			{
				Build.Text(t, child, -200f, 0f);
			}
			// Both stars are built visible, and LaunchCoroutine hides them at each launch until a
			// new record shows them.
			Build.Sprite(t, "PersonalRecordStar", -100f, 0f);
			Build.Sprite(t, "WorldRecordStar", -100f, -40f);
			return screen;
		}

		EndEventMulti EndMulti()
		{
			EndEventMulti screen = Build.Node<EndEventMulti>(hud, "EndEventMulti");
			Transform t = screen.transform;
			screen.medals = Build.Medals(t, "Medals", 0f, 80f);
			// Unlike the single screen, the coins and retry price texts each sit under their own
			// placed node, so the text's own position is the default.
			screen.coinsText = Build.Text(Build.Node(t, "CoinsTray", 380f, 260f).transform, "Coins");
			screen.retryCoinsText = Build.Text(Build.Node(t, "RetryPrice", 150f, -130f).transform, "RetryCoins");
			screen.exitButton = Build.MeshButton(t, "ExitButton", -150f, -190f, 240f, 80f);
			screen.retryButton = Build.MeshButton(t, "RetryButton", 150f, -190f, 240f, 80f);
			screen.newPersonalRecordSound = new AudioClip("personal record");
			screen.newWorldRecordSound = new AudioClip("world record");
			Build.LocalizedText(t, "EventName", 0f, 200f, sport.ToString());
			Build.FixedText(t, "TableOponent", 200f, 100f);
			// These are the score texts of the multiplayer results table; each one is placed at
			// (-200, 0) under the screen.
			foreach (string child in new string[] { "PersonalRecordScore", "OponentRecordScore", "CurrentEventRunYouScore",
				"CurrentEventRunOponentScore", "CurrentEventScoreYOUScore", "CurrentEventScoreOponentScore",
				"TotalScoreScoreYou", "TotalScoreScoreOponent", "WorldRecordScore" })
			{
				Build.Text(t, child, -200f, 0f);
			}
			Build.Sprite(t, "PersonalRecordStar", -100f, 0f);
			Build.Sprite(t, "WorldRecordStar", -100f, -40f);
			return screen;
		}
	}
}
