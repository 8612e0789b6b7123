// The host's scenes: each is built in code as plain objects with the components and references a
// scene file would hold, with blank placeholder art. Prefabs are objects kept out of the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	/// <summary>
	/// This caches one placeholder per name for the whole run, so every scene asking for
	/// "RedMapDot" gets the same Sprite object.
	/// </summary>
	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	/// <summary>
	/// Engine calls this through sceneBuilder, set in HostProgram.Configure. An unknown name logs
	/// an error and builds nothing.
	/// </summary>
	public static void Build(string scene)
	{
		switch (scene)
		{
		case "Loader":
			BuildLoader();
			break;
		case "Menu":
			GameObject menu = Make("Menu", null);
			// The Menu scene is only a Play button whose onClick calls MainMenuLogic.Play.
			EventDelegate.Add(Button("PlayButton", menu).onClick, menu.AddComponent<MainMenuLogic>().Play);
			break;
		case "WorldMap":
			BuildWorldMap();
			break;
		case "Game":
			BuildGame();
			break;
		case "Editor":
			BuildEditor();
			break;
		default:
			Debug.LogError("No scene named " + scene);
			break;
		}
	}

	/// The prefabs the game loads from Resources by path.
	public static void RegisterPrefabs()
	{
		// This is registered once, from Configure, under the resource path "ProjectConfig".
		GameObject config = Prefab("ProjectConfig");
		ProjectConfig projectConfig = config.AddComponent<ProjectConfig>();
		projectConfig.bundleID = "com.example.ballshooter";
		projectConfig.codename = "BS";
		Resources.Register("ProjectConfig", config);
	}

	public static GameObject Make(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the new object's local position, rotation and scale at their
		// defaults rather than its world position. A null parent leaves it at the scene root.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static GameObject Make(string name, GameObject parent, float x, float y)
	{
		GameObject go = Make(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// An object kept out of the scene, for cloning.
	public static GameObject Prefab(string name)
	{
		// The prefab is made before its children are added. PopupPrefab and AvatarPrefab add
		// children to it afterwards.
		GameObject go = new GameObject(name);
		Engine.MakePrefab(go);
		return go;
	}

	/// A blank placeholder sprite.
	public static Sprite Sprite(string name)
	{
		Sprite sprite;
		if (!sprites.TryGetValue(name, out sprite))
		{
			// The first request for a name creates a 4 × 4 sprite; later requests return the
			// cached one.
			sprite = UnityEngine.Sprite.Create(name, 4, 4);
			sprites[name] = sprite;
		}
		return sprite;
	}

	public static SpriteRenderer SpriteObject(string name, GameObject parent, string sprite)
	{
		SpriteRenderer renderer = Make(name, parent).AddComponent<SpriteRenderer>();
		renderer.sprite = Sprite(sprite);
		return renderer;
	}

	public static UILabel Label(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	public static UIButton Button(string name, GameObject parent)
	{
		GameObject go = Make(name, parent);
		// The sprite name is the button's own name, e.g. a button named "Close" shows sprite
		// "Close".
		go.AddComponent<UISprite>().spriteName = name;
		return go.AddComponent<UIButton>();
	}

	static void BuildLoader()
	{
		GameObject loader = Make("Loader", null);
		LoaderLogic logic = loader.AddComponent<LoaderLogic>();
		// PartnerSetup.partner is set by Configure before any scene loads. For Xiaomi, LoaderLogic
		// is disabled and XiaomiLoader is given the loader object.
		if (PartnerSetup.partner == PartnerKind.Xiaomi)
		{
			logic.enabled = false;
			XiaomiLoader xiaomi = Make("XiaomiLoader", null).AddComponent<XiaomiLoader>();
			xiaomi.loader = loader;
		}
	}

	static void BuildEditor()
	{
		GameObject editor = Make("Editor", null);
		RuntimeLevelEditor levelEditor = editor.AddComponent<RuntimeLevelEditor>();
		levelEditor.skin = new GUISkin();
		// The editor gets the same candy, bullet and item prefabs as the match. Aim and AimBig
		// stay without sprites, since BuildGame adds those.
		BuildGamePrefabs(editor);
	}

	public const int MapLevels = 5;

	static void BuildWorldMap()
	{
		Make("Camera", null).AddComponent<Camera>();
		GameObject root = Make("WorldMap", null);
		root.AddComponent<ScreenManager>();
		WorldMapLogic logic = root.AddComponent<WorldMapLogic>();
		logic.Close = Button("Close", root);
		logic.PlayButton = Button("PlayButton", root);
		GameObject caption = Make("Caption", logic.PlayButton.gameObject);
		Make("Text", caption).AddComponent<TextMesh>();
		caption.AddComponent<TextLabel>();
		caption.AddComponent<TextLabelLocalize>().key = "PlayButtonText";
		logic.verticalScrollBar = Make("VerticalScrollBar", root).AddComponent<UIScrollBar>();
		logic.horizontalScrollBar = Make("HorizontalScrollBar", root).AddComponent<UIScrollBar>();
		EventDelegate.Add(logic.verticalScrollBar.onChange, logic.VerticalScroll);
		EventDelegate.Add(logic.horizontalScrollBar.onChange, logic.HorizonatalScroll);
		logic.MapFriendPrefab = AvatarPrefab("MapFriend");
		logic.MapMePrefab = AvatarPrefab("MapMe");
		logic.prefabConfig = Popups();
		AllLevels levels = Prefab("AllLevels").AddComponent<AllLevels>();
		// "{0:00}" pads the index, giving "Levels/FirstCampaign01" to "Levels/FirstCampaign05".
		for (int i = 1; i <= MapLevels; i++) levels.levelFiles.Add(string.Format("Levels/FirstCampaign{0:00}", i));
		logic.levelsPrefab = levels;

		GameObject mapObject = Make("Map", root);
		CampaignMapUnity map = mapObject.AddComponent<CampaignMapUnity>();
		map.LevelMapDone = Sprite("LevelMapDone");
		map.LevelMapCurrent = Sprite("LevelMapCurrent");
		map.LevelMapLocked = Sprite("LevelMapLocked");
		map.LevelMapRequirements = Sprite("LevelMapRequirements");
		map.RedMapDot = Sprite("RedMapDot");
		map.BlueMapDot = Sprite("BlueMapDot");
		map.StarMap0 = Sprite("StarMap0");
		map.StarMap1 = Sprite("StarMap1");
		map.StarMap2 = Sprite("StarMap2");
		map.StarMap3 = Sprite("StarMap3");
		map.dotPrefab = Prefab("Dot");
		map.dotPrefab.AddComponent<SpriteRenderer>().sprite = Sprite("RedMapDot");
		logic.CampaignsMap = map;
		// Level i sits at y = 4i - 4, at x = -2 for odd i and 2 for even i. That gives (-2, 0),
		// (2, 4), … (-2, 16), with the final dot above them at (0, 20).
		for (int i = 1; i <= MapLevels; i++) LevelButton(mapObject, i, (i % 2 == 0 ? 2f : -2f), i * 4f - 4f);
		map.FinalDot = SpriteObject("FinalDot", mapObject, "FinalDot").gameObject;
		map.FinalDot.transform.localPosition = new Vector3(0, MapLevels * 4f, 0);
	}

	/// One level's button on the map: icon, number, stars, the path dots before it and a collider.
	static LevelButtonNewUnity LevelButton(GameObject map, int index, float x, float y)
	{
		GameObject go = Make("Level" + index, map, x, y);
		LevelButtonNewUnity button = go.AddComponent<LevelButtonNewUnity>();
		button.campaign = Campaign.FirstCampaign;
		button.levelIndex = index;
		button.icon = SpriteObject("Icon", go, "LevelMapLocked");
		GameObject label = Make("Label", go);
		Make("Text", label).AddComponent<TextMesh>();
		button.levelLabel = label.AddComponent<TextLabel>();
		button.starsDone = SpriteObject("Stars", go, "StarMap0");
		GameObject dots = Make("Dots", go);
		// The two dots sit a third and two thirds of the way from the button toward (0, y - 4).
		// For level 2 at (2, 4), they land at world (1.33, 2.67) and (0.67, 1.33).
		for (int i = 1; i <= 2; i++) SpriteObject("Dot" + i, dots, "RedMapDot").transform.localPosition = new Vector3(-x * i / 3f, -i * 4f / 3f, 0);
		button.dots = dots.transform;
		button.textureOnCompleted = SpriteObject("Completed", go, "LevelCompleted").gameObject;
		button.textureOnActive = SpriteObject("Active", go, "LevelActive").gameObject;
		button.particles = Make("Particles", go);
		button.particles.AddComponent<ParticleSystem>();
		go.AddComponent<CircleCollider2D>();
		return button;
	}

	static FriendButtonUnity AvatarPrefab(string name)
	{
		GameObject prefab = Prefab(name);
		FriendButtonUnity avatar = prefab.AddComponent<FriendButtonUnity>();
		avatar.nameLabel = Label("Name", prefab);
		avatar.photo = Make("Photo", prefab).AddComponent<UISprite>();
		return avatar;
	}

	/// A prefab for every item kind and colour the code asks GamePrefabs for.
	public static GamePrefabs BuildGamePrefabs(GameObject parent)
	{
		GamePrefabs prefabs = Make("GamePrefabs", parent).AddComponent<GamePrefabs>();
		// Arrays are indexed by colour: slot i holds the colour whose value is i, and its name
		// uses that colour's name, e.g. "Normal" followed by it.
		int colors = Enum.GetValues(typeof(ColorKind)).Length;
		prefabs.Normal = CandyPrefabs<NormalCandy>("Normal", colors);
		prefabs.Lock = CandyPrefabs<Lock>("Lock", colors);
		prefabs.Bomb = CandyPrefabs<BombWithTimer>("Bomb", colors);
		prefabs.Linked = CandyPrefabs<LinkedCandy>("Linked", colors);
		prefabs.Bullet = new GameObject[colors];
		for (int i = 0; i < colors; i++)
		{
			// Bullets get only a sprite and a Bullet component, with no collider or layer set
			// here.
			prefabs.Bullet[i] = Prefab("Bullet" + (ColorKind)i);
			prefabs.Bullet[i].AddComponent<SpriteRenderer>().sprite = Sprite("Bullet" + (ColorKind)i);
			prefabs.Bullet[i].AddComponent<Bullet>();
		}
		// These items come in one prefab per kind, not per colour, named after the kind.
		prefabs.Prefabs = new List<ItemConfig>();
		AddItem<Infected>(prefabs, ItemKind.Infected);
		AddItem<HiddenColor>(prefabs, ItemKind.HiddenColor);
		AddItem<Death>(prefabs, ItemKind.Death);
		AddItem<Obstacle>(prefabs, ItemKind.Obstacle);
		AddItem<AnyColorCandy>(prefabs, ItemKind.AnyColor);
		AddItem<ExplosiveCandy>(prefabs, ItemKind.Explosive);
		prefabs.Aim = Prefab("Aim");
		prefabs.AimBig = Prefab("AimBig");
		prefabs.Back = Prefab("Back");
		prefabs.Back.AddComponent<SpriteRenderer>().sprite = Sprite("back");
		prefabs.starParticles = Prefab("StarParticles");
		prefabs.starParticles.AddComponent<ParticleSystem>();
		prefabs.ObjectsShader = Shader.Find("Sprites/Objects");
		return prefabs;
	}

	static GameObject CandyPrefab<T>(string name) where T : CandyObject
	{
		// Unlike Prefab, the candy is built fully in the scene and turned into a prefab only at
		// the end, after its children exist.
		GameObject prefab = Make(name, null);
		// Candies are on the Candy layer, which BuildGame keeps from colliding with Drop.
		prefab.layer = LayerMask.NameToLayer("Candy");
		prefab.AddComponent<SpriteRenderer>().sprite = Sprite(name);
		prefab.AddComponent<CircleCollider2D>();
		prefab.AddComponent<Rigidbody2D>().isKinematic = true;
		T candy = prefab.AddComponent<T>();
		// The bomb's countdown and the hidden colour's cloud.
		if (candy is BombWithTimer) Make("Text", Make("Timer", prefab).AddComponent<TextLabel>().gameObject).AddComponent<TextMesh>();
		// T is generic, so the candy is cast through object before HiddenColor can be reached.
		if (candy is HiddenColor) ((HiddenColor)(object)candy).clouds = new SpriteRenderer[] { SpriteObject("Cloud", prefab, "cloud") };
		Engine.MakePrefab(prefab);
		return prefab;
	}

	static GameObject[] CandyPrefabs<T>(string kind, int colors) where T : CandyObject
	{
		GameObject[] list = new GameObject[colors];
		// Each colour gets its own prefab, named kind plus colour name.
		for (int i = 0; i < colors; i++) list[i] = CandyPrefab<T>(kind + (ColorKind)i);
		return list;
	}

	static void AddItem<T>(GamePrefabs prefabs, ItemKind kind) where T : CandyObject
	{
		ItemConfig item = new ItemConfig();
		item.ItemKind = kind;
		// The prefab's name and sprite are the kind's name.
		item.Prefab = CandyPrefab<T>(kind.ToString());
		prefabs.Prefabs.Add(item);
	}
}
