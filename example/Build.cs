// The host's scene-building helpers: the objects Unity's editor would hold in a scene, made in code.
// There is no art: sprites, fonts, atlases and clips are blank placeholders (an atlas only names its
// entries). Positions are in world units; the menu cameras see 480 x 320 units around their position.
using UnityEngine;

public static class Build
{
	/// <summary>
	/// A named object under parent (null: a root), at a local position.
	/// </summary>
	public static GameObject Node(Transform parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>
	/// A named object holding a component of type T (and the components T requires).
	/// </summary>
	public static T Node<T>(Transform parent, string name, float x = 0f, float y = 0f) where T : Component
	{
		return Node(parent, name, x, y).AddComponent<T>();
	}

	/// <summary>
	/// A blank atlas whose entries bear these names.
	/// </summary>
	public static exAtlas Atlas(params string[] names)
	{
		exAtlas atlas = ScriptableObject.CreateInstance<exAtlas>();
		atlas.elements = new exAtlas.Element[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			atlas.elements[i] = new exAtlas.Element();
			atlas.elements[i].name = names[i];
		}
		return atlas;
	}

	/// <summary>
	/// A sprite showing the blank atlas entry named after the object.
	/// </summary>
	public static exSprite Sprite(Transform parent, string name, float x = 0f, float y = 0f)
	{
		exSprite sprite = Node<exSprite>(parent, name, x, y);
		sprite.SetSprite(Atlas(name), 0);
		return sprite;
	}

	public static exSpriteFont Text(Transform parent, string name, float x = 0f, float y = 0f, string text = "")
	{
		exSpriteFont font = Node<exSpriteFont>(parent, name, x, y);
		font.text = text;
		return font;
	}

	/// <summary>
	/// A text set through FixedText (FixedSpriteFont on an exSpriteFont).
	/// </summary>
	public static FixedSpriteFont FixedText(Transform parent, string name, float x = 0f, float y = 0f, string text = "")
	{
		FixedSpriteFont font = Node<FixedSpriteFont>(parent, name, x, y);
		font.text = text;
		font.GetComponent<exSpriteFont>().text = text;
		return font;
	}

	/// <summary>
	/// A text showing the language table's row for key (the key needs a row in Localization/texts).
	/// </summary>
	public static LocalizableFixedText LocalizedText(Transform parent, string name, float x, float y, string key)
	{
		LocalizableFixedText text = Node<LocalizableFixedText>(parent, name, x, y);
		text.keyText = key;
		return text;
	}

	/// <summary>
	/// A BravoText on an exSpriteFont: when localizable, text is the key it translates at Awake.
	/// </summary>
	public static BravoTextEx2D BravoText(Transform parent, string name, float x, float y, string text, bool localizable)
	{
		BravoTextEx2D bravo = Node<BravoTextEx2D>(parent, name, x, y);
		bravo.GetComponent<exSpriteFont>().text = text;
		bravo.localizable = localizable;
		return bravo;
	}

	/// <summary>
	/// Gives the object a touchable box of width x height units (1 deep) at its position.
	/// </summary>
	public static BoxCollider Box(GameObject go, float width, float height)
	{
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 1f);
		return box;
	}

	public static MeshButton MeshButton(Transform parent, string name, float x, float y, float width, float height)
	{
		MeshButton button = Node<MeshButton>(parent, name, x, y);
		button.gameObject.AddComponent<MeshRenderer>();
		Box(button.gameObject, width, height);
		return button;
	}

	/// <summary>
	/// A sprite button whose normal and pressed looks are its blank sprite.
	/// </summary>
	public static SpriteButton SpriteButton(Transform parent, string name, float x, float y, float width, float height)
	{
		exSprite sprite = Sprite(parent, name, x, y);
		SpriteButton button = sprite.gameObject.AddComponent<SpriteButton>();
		button.buttonClick = new SpriteInfo();
		button.buttonClick.name = name;
		button.buttonClick.atlas = sprite.atlas;
		Box(sprite.gameObject, width, height);
		return button;
	}

	/// <summary>
	/// A toggle button with one state per name (blank entries of one atlas); it starts in the first.
	/// </summary>
	public static ToggleSpriteButton ToggleButton(Transform parent, string name, float x, float y, float width, float height, params string[] states)
	{
		exAtlas atlas = Atlas(states);
		exSprite sprite = Node<exSprite>(parent, name, x, y);
		sprite.SetSprite(atlas, 0);
		ToggleSpriteButton button = sprite.gameObject.AddComponent<ToggleSpriteButton>();
		button.buttonStates = new SpriteInfo[states.Length];
		for (int i = 0; i < states.Length; i++)
		{
			button.buttonStates[i] = new SpriteInfo();
			button.buttonStates[i].name = states[i];
			button.buttonStates[i].atlas = atlas;
		}
		button.buttonStatesEditorSize = states.Length;
		Box(sprite.gameObject, width, height);
		return button;
	}

	/// <summary>
	/// A full-screen orthographic camera 100 units in front of z = 0, seeing 2 * size units high;
	/// the main one is tagged MainCamera.
	/// </summary>
	public static Camera Camera(Transform parent, string name, float x, float y, float size, bool main)
	{
		Camera camera = Node<Camera>(parent, name, x, y);
		camera.transform.localPosition = new Vector3(x, y, -100f);
		camera.isOrthoGraphic = true;
		camera.orthographicSize = size;
		if (main)
		{
			camera.gameObject.tag = "MainCamera";
		}
		return camera;
	}

	/// <summary>
	/// Blank clips named name0, name1, ... For a SceneWithHud's playList give none or at least two:
	/// MusicManager adds each scene's list to its own on every load, and its shuffle spins for ever on
	/// a list that holds one clip only, repeated.
	/// </summary>
	public static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
		{
			clips[i] = new AudioClip(name + i);
		}
		return clips;
	}

	public static exSpriteAnimation Animation(Transform parent, string name, float x = 0f, float y = 0f)
	{
		exSpriteAnimation animation = Sprite(parent, name, x, y).gameObject.AddComponent<exSpriteAnimation>();
		return animation;
	}

	static GameObject coinPrefab;

	/// <summary>
	/// The collectable coin the medal panels spawn: tagged Coin, a touch takes it. One per engine run.
	/// </summary>
	public static Rigidbody Coin()
	{
		if (coinPrefab == null)
		{
			coinPrefab = Engine.BuildPrefab(() =>
			{
				MeshButton button = MeshButton(null, "Coin", 0f, 0f, 16f, 16f);
				GameObject coin = button.gameObject;
				coin.tag = "Coin";
				coin.AddComponent<Rigidbody>();
				Flickering flickering = coin.AddComponent<Flickering>();
				flickering.timeOn = flickering.timeOff = 0.2f;
				flickering.enabled = false;
				coin.AddComponent<CollectableCoin>().soundTake = new AudioClip("coin");
				return coin;
			});
		}
		return coinPrefab.GetComponent<Rigidbody>();
	}

	/// <summary>
	/// The medal panel: bronze, silver and gold each with a medal animation, a coins text and a mark
	/// text holding a Unit text; it spawns Coin()s.
	/// </summary>
	public static MedalsInSportEvents Medals(Transform parent, string name, float x, float y)
	{
		MedalsInSportEvents medals = Node<MedalsInSportEvents>(parent, name, x, y);
		Transform t = medals.transform;
		medals.bronzeMedal = Animation(t, "BronzeMedal", -80f, 0f);
		medals.silverMedal = Animation(t, "SilverMedal", 0f, 0f);
		medals.goldMedal = Animation(t, "GoldMedal", 80f, 0f);
		medals.bronzeCoins = Text(t, "BronzeCoins", -80f, -24f);
		medals.silverCoins = Text(t, "SilverCoins", 0f, -24f);
		medals.goldCoins = Text(t, "GoldCoins", 80f, -24f);
		medals.bronzeTime = MarkText(t, "BronzeMark", -80f);
		medals.silverTime = MarkText(t, "SilverMark", 0f);
		medals.goldTime = MarkText(t, "GoldMark", 80f);
		medals.collectableCoin = Coin();
		return medals;
	}

	static exSpriteFont MarkText(Transform parent, string name, float x)
	{
		exSpriteFont mark = Text(parent, name, x, -44f);
		Text(mark.transform, "Unit", 24f, 0f);
		return mark;
	}
}
