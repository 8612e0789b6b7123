// The host's Game scene: the board under its ceiling between the side walls, the gun, the
// collectors and the bottom border under it, the pinball area further down (scoring zones, slopes,
// flippers and BottomBorder2), the GUI with its panels and booster buttons, the prefabs of the
// pieces and of the popups the match shows, and the sounds. A cell is 1 unit wide; the top row of
// the board is at y = 8 and the gun at y = -6.5.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class SceneBuilder
{
	/// <summary>
	/// Builds the match scene in a fixed order: the physics layer rules, the GameLogic object with
	/// its board, walls, gun and collectors, the pinball under it, the GUI, then the prefabs,
	/// helpers, sounds and popups. Each later step uses objects made by an earlier one.
	/// </summary>
	static void BuildGame()
	{
		// Only these three layer pairs are turned off here. Objects on the Drop layer pass through
		// candies, bullets and the ceiling but still meet every other layer, such as Collector.
		int ignoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
		int drop = LayerMask.NameToLayer("Drop");
		Physics2D.IgnoreLayerCollision(drop, LayerMask.NameToLayer("Candy"));
		Physics2D.IgnoreLayerCollision(drop, LayerMask.NameToLayer("Bullet"));
		Physics2D.IgnoreLayerCollision(drop, LayerMask.NameToLayer("Ceil"));

		// First, so that The.gameLogic is set when the booster buttons wake.
		GameObject game = Make("Game", null);
		GameLogic logic = game.AddComponent<GameLogic>();
		logic.Board = Make("Board", game, 0, 8).transform;
		// The ceiling spans x -9..9 and y 8.5..9.5, so it lies half a unit above the board's top
		// row at y = 8.
		GameBox("Ceiling", game, 0, 9, 18, 1, LayerMask.NameToLayer("Ceil"), 0);
		// Each wall is 36 high, centred at y = -7, so it spans y -25..11. This covers the board
		// and the whole pinball down to BottomBorder2, whose top edge is at y = -25.
		GameBox("LeftWall", game, -9, -7, 1, 36, ignoreRaycast, 0);
		GameBox("RightWall", game, 9, -7, 1, 36, ignoreRaycast, 0);
		// The array order is Gun at index 0, then NextBall at index 1, below and to the left of
		// the gun.
		logic.bulletPositions = new Transform[] { Make("Gun", game, 0, -6.5f).transform, Make("NextBall", game, -2.5f, -7f).transform };
		// The sizes are mirrored around the middle collector, so the board's two halves score
		// alike.
		CollectorType[] types = { CollectorType.Small, CollectorType.Medium, CollectorType.Big, CollectorType.Medium, CollectorType.Small };
		for (int i = 0; i < types.Length; i++)
		{
			// x = 3.5 * i - 7 gives -7, -3.5, 0, 3.5 and 7. With a width of 2.4, this leaves gaps
			// of 1.1 between the collectors. The names run Collector0Small, Collector1Medium and
			// so on.
			GameObject box = GameBox("Collector" + i + types[i], game, 3.5f * i - 7, -9, 2.4f, 1, LayerMask.NameToLayer("Collector"), 0);
			Collector collector = box.AddComponent<Collector>();
			collector.type = types[i];
			collector.ScoreLabel = Make("Score", box).AddComponent<TextMesh>();
			collector.collectorParticles = box.AddComponent<ParticleSystem>();
		}
		// It spans y -11..-10, just under the collectors' bottom edge at -9.5, and is on the same
		// Collector layer.
		GameBox("BottomBorder", game, 0, -10.5f, 18, 1, LayerMask.NameToLayer("Collector"), 0);

		GameObject pinball = Make("Pinball", game);
		// With the radius of 10 set next, the bounds reach from y = -29.5 up to -9.5. That is the
		// pinball's area below the board's bottom border.
		logic.pinballBoundsCenter = new Vector2(0, -19.5f);
		logic.pinballBoundsRadius = 10;
		logic.pinballStart = Make("PinballStart", pinball, 0, -13).transform;
		GameBox("BottomBorder2", pinball, 0, -25.5f, 18, 1, ignoreRaycast, 0);
		// The two zones at x = 0 get no Left or Right suffix: ScoresMiddleBox and
		// ScoresBottomBorder.
		GameScores(pinball, PinballScoresType.MiddleBox, 0, -15.5f, false);
		GameScores(pinball, PinballScoresType.BottomBorder, 0, -24, false);

		// The GUI is its own root, not a child of Game.
		GameObject guiObject = Make("GameGui", null);
		guiObject.AddComponent<ScreenManager>();
		GameGui gui = guiObject.AddComponent<GameGui>();
		gui.currentLevelIndex = Label("LevelIndex", guiObject);
		gui.MyScorePanel = Make("ScorePanel", guiObject).AddComponent<ScorePanel>();
		// One label serves both fields, so GameGui and ScorePanel write to the same text.
		gui.score = gui.MyScorePanel.score = Label("Score", gui.MyScorePanel.gameObject);
		gui.scoresPanel = Make("ScoresPanel", guiObject).AddComponent<ScoresPanel>();
		gui.scoresPanel.score = Label("Target", gui.scoresPanel.gameObject);
		// TopUi groups the moves, time and time-with-moves panels and the booster buttons, so they
		// can be shown or hidden together.
		gui.topLevelUi = Make("TopUi", guiObject);
		gui.movesPanel = Make("MovesPanel", gui.topLevelUi).AddComponent<MovesPanel>();
		gui.movesPanel.moves = Label("Moves", gui.movesPanel.gameObject);
		gui.timePanel = Make("TimePanel", gui.topLevelUi).AddComponent<TimePanel>();
		gui.timePanel.time = Label("Time", gui.timePanel.gameObject);
		GameObject countDown = Make("CountDown", gui.timePanel.gameObject);
		countDown.AddComponent<TextMesh>();
		countDown.AddComponent<PassedTimeCountDown>();
		gui.timeMovesPanel = Make("TimeMovesPanel", gui.topLevelUi).AddComponent<TimeMovesPanel>();
		gui.timeMovesPanel.time = Label("Time", gui.timeMovesPanel.gameObject);
		gui.timeMovesPanel.moves = Label("Moves", gui.timeMovesPanel.gameObject);
		gui.starPanel = Make("StarPanel", guiObject);
		gui.starCountLeft = Label("StarsLeft", gui.starPanel);
		gui.starIcon = Make("StarIcon", gui.starPanel).AddComponent<UISprite>();
		ScoresIcons icons = Make("StarIcons", gui.starPanel).AddComponent<ScoresIcons>();
		icons.iconCount = 5;
		// The slot is built as a scene object, and only after its sprite and burst child are added
		// is it turned into a prefab at the MakePrefab call below.
		icons.iconPrefab = Make("StarSlot", null);
		icons.iconPrefab.AddComponent<UISprite>().spriteName = "empty-slot";
		Make("particleBurst", icons.iconPrefab).AddComponent<ParticleSystem>();
		Engine.MakePrefab(icons.iconPrefab);
		SpellKind[] spells = { SpellKind.AddMoves, SpellKind.AddTime, SpellKind.AdditionalBall, SpellKind.SuperAim, SpellKind.ExplosiveBall };
		foreach (SpellKind spell in spells)
		{
			// Each name is the spell's numeric value, then "Booster", then the spell's name.
			// Button also uses this name as the sprite name, and the booster takes that sprite as
			// its icon.
			UIButton button = Button((int)spell + "Booster" + spell, gui.topLevelUi);
			BoosterButton booster = button.gameObject.AddComponent<BoosterButton>();
			booster.spell = spell;
			booster.icon = button.GetComponent<UISprite>();
			booster.countPanel = Make("CountPanel", button.gameObject).AddComponent<UISprite>();
			booster.countLabel = Label("Count", booster.countPanel.gameObject);
		}

		// The pinball: slopes down to the flippers and the drain between them.
		gui.pinballUi = Make("PinballUi", guiObject);
		// The loop runs twice: side = -1 builds the left parts and side = 1 the mirrored right
		// ones.
		for (int side = -1; side <= 1; side += 2)
		{
			string name = side < 0 ? "Left" : "Right";
			// The left slope is turned -30 degrees and the right +30. They sit at x = ±6.3,
			// outside the paddles at x = ±2.8.
			GameBox(name + "Slope", pinball, 6.3f * side, -18.8f, 5.2f, 0.4f, ignoreRaycast, 30 * side);
			GameObject paddleObject = GameBox(name + "Paddle", pinball, 2.8f * side, -22, 3.4f, 0.4f, ignoreRaycast, 30 * side);
			paddleObject.AddComponent<Rigidbody2D>().isKinematic = true;
			Paddle paddle = paddleObject.AddComponent<Paddle>();
			// The left paddle gets 20 and the right -20, the opposite sign of its build angle of
			// ±30.
			paddle.angle = -20 * side;
			Button(name + "Flipper", gui.pinballUi).gameObject.AddComponent<PaddleController>().paddle = paddle;
			GameScores(pinball, PinballScoresType.Pulkis, 2.5f * side, -15, false);
			GameScores(pinball, PinballScoresType.SideBump, 4.5f * side, -16.5f, false);
			GameScores(pinball, PinballScoresType.BlueLED, 6.5f * side, -15, false);
			GameScores(pinball, PinballScoresType.BlueArrowBottom, 2.8f * side, -20.5f, false);
			// Only the side holes pass killsBall = true.
			GameScores(pinball, PinballScoresType.SideHole, 4.6f * side, -19.3f, true);
		}
		// While PinballUi is inactive, the flipper buttons are not active in the hierarchy. The
		// host's Find skips them until something activates the panel.
		gui.pinballUi.SetActive(false);

		// GameHelpers must follow both this call and all GameScores calls. It gives the bullet
		// prefabs their shine and finds the SideBump zones among Game's children.
		GamePrefabs prefabs = BuildGamePrefabs(game);
		GameHelpers(game, prefabs);
		// The aim sprites are added here rather than in BuildGamePrefabs, so the editor's copies
		// of Aim and AimBig carry no renderer.
		prefabs.Aim.AddComponent<SpriteRenderer>().sprite = Sprite("aim");
		prefabs.AimBig.AddComponent<SpriteRenderer>().sprite = Sprite("aimBig");
		SoundFxManager sounds = game.AddComponent<SoundFxManager>();
		// Every public field of SoundFxManager gets an empty clip named after the field, so a
		// played sound can be told apart by name. SetValue throws if a field cannot hold an
		// AudioClip.
		foreach (FieldInfo field in typeof(SoundFxManager).GetFields())
		{
			AudioClip clip = new AudioClip();
			clip.name = field.Name;
			field.SetValue(sounds, clip);
		}

		// The match registers the shared confirmation and shop, plus three popups of its own.
		List<PrefabConfig> popups = SharedPopups();
		popups.Add(PopupPrefab("MissionPopup", "Title", "Text", "OkButton", "CloseButton", "LeaderboardButton"));
		popups.Add(PopupPrefab("SpellPopup", "Title", "Text", "Count", "UseButton", "BuyButton", "CloseButton", "Icon"));
		popups.Add(PopupPrefab("BuySpellPopup", "Title", "Text", "Price", "BuyButton", "CloseButton", "Icon"));
		PrefabLibrary.Add(popups);
	}

	/// A box collider on a layer, turned by angle degrees.
	static GameObject GameBox(string name, GameObject parent, float x, float y, float width, float height, int layer, float angle)
	{
		// x and y are local to the parent, while the angle is set as a world rotation. The size is
		// given before turning, so a 5.2 × 0.4 slope stays that long along its slant.
		GameObject go = Make(name, parent, x, y);
		go.layer = layer;
		go.transform.rotation = Quaternion.Euler(0, 0, angle);
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	/// A scoring zone of the pinball: a trigger that a ball passes through.
	static void GameScores(GameObject parent, PinballScoresType type, float x, float y, bool killsBall)
	{
		// The suffix comes from the sign of x, e.g. x = -4.6 gives ScoresSideHoleLeft and x = 0
		// gives no suffix. The zone is 1.2 × 0.6, unturned.
		GameObject zone = GameBox("Scores" + type + (x < 0 ? "Left" : x > 0 ? "Right" : ""), parent, x, y, 1.2f, 0.6f, LayerMask.NameToLayer("Ignore Raycast"), 0);
		zone.GetComponent<BoxCollider2D>().isTrigger = true;
		Scores scores = zone.AddComponent<Scores>();
		scores.type = type;
		scores.killsBall = killsBall;
		scores.particles = zone.AddComponent<ParticleSystem>();
	}
}
