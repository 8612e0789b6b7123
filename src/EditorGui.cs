/*
 * Draws an immediate-mode level editor through Unity's GUI and GUILayout calls, keeping all its
 * state in static fields. DrawEditor is the entry point on each GUI pass. It lays out a header
 * with the level name, row and scale buttons, a mode selector and an optional tutorial header. It
 * then either draws the options form or draws the cell grid with absolute rects below the measured
 * header height. Preview textures come from prefabs through a string-keyed cache that
 * ReloadTextures empties. Each edit calls the caller's save callback right after changing the
 * data. Shifting, row tools and CheckItem work on the currentSection window, while the grid reads
 * cells from the level passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EditorGui
{
	/// <summary>
	/// Chosen in the header selection grid; decides which panel DrawEditor draws and whether
	/// EditCells shows the palette, shift arrows or tutorial toggles.
	/// </summary>
	static LevelEditorMode currentMode;
	/// <summary>
	/// Index of the tutorial step being edited; nothing here clamps it when steps are removed, so
	/// TutorialEditor checks it against the step count.
	/// </summary>
	static int tutorialStep;
	/// <summary>
	/// Shared by the options scroll view and the grid scroll view, so switching modes keeps the
	/// same offset.
	/// </summary>
	static Vector2 scrollPosition;
	static bool devMode = false;
	/// <summary>
	/// Preview cache keyed by strings built from brush, item, colour, cell kind and mode names;
	/// filled by GetTexture and emptied by ReloadTextures.
	/// </summary>
	static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
	static string[] menuNames;
	static string[] tutorialNames;
	static string[] winConditionTexts;
	/// <summary>
	/// Paired index maps, each built as the inverse of its partner, translating between
	/// selection-grid button positions and enum values.
	/// </summary>
	static DictionaryFixed<int, WinCondition> enumToWin;
	static DictionaryFixed<WinCondition, int> winToEnum;
	static DictionaryFixed<int, LevelEditorMode> enumToMode;
	static DictionaryFixed<LevelEditorMode, int> modeToEnum;

	/// <summary>
	/// Labels are fetched from Localization once, at type initialization; no other shown call
	/// rebuilds them.
	/// </summary>
	static EditorGui ()
	{
		UpdateTexts ();
	}

	/// <summary>
	/// Builds a localized "Editor"+name label and the index maps for each allowed mode in yield
	/// order, so Palette is 0, Shift 1 and Options 2. Tutorial is not yielded, so it gets no
	/// button.
	/// </summary>
	static void UpdateTexts ()
	{
		List<string> names = new List<string> ();
		enumToMode = new DictionaryFixed<int, LevelEditorMode> ();
		modeToEnum = new DictionaryFixed<LevelEditorMode, int> ();
		int counter = 0;
		foreach (LevelEditorMode value in GetAllowedEditorModes()) {
			string key = string.Format ("Editor{0}", value);
			names.Add (Localization.Get (key));
			enumToMode [counter] = value;
			modeToEnum [value] = counter;
			++counter;
		}
		menuNames = names.ToArray ();

		List<string> winConditionTexts2 = new List<string> ();
		enumToWin = new DictionaryFixed<int, WinCondition> ();
		winToEnum = new DictionaryFixed<WinCondition, int> ();
		counter = 0;
		// Indices are assigned in enum order with None skipped, so button index n is the n-th
		// condition that is not None.
		foreach (WinCondition winCondition in Enum.GetValues(typeof(WinCondition))) {
			// NOTE: Ignore WinCondition.None.
			if (winCondition == WinCondition.None) {
				continue;
			}
			// Localization key is "Win" followed by the enum name.
			string key = string.Format ("Win{0}", winCondition);
			winConditionTexts2.Add (Localization.Get (key));
			enumToWin [counter] = winCondition;
			winToEnum [winCondition] = counter;
			++counter;
		}
		winConditionTexts = winConditionTexts2.ToArray ();
	}

	/// <summary>
	/// Looks up a preview under a key such as "CandyxBombx" followed by the colour name. The text
	/// fallback label uses the item name for Candy, the value cast to CellKind for Jelly, and
	/// otherwise the brush name. The four lists are appended together, so brushes[i],
	/// brushKinds[i], brushColors[i] and brushCandies[i] describe the same brush. With removeNull,
	/// a brush without a texture is skipped completely, which keeps the lists aligned.
	/// </summary>
	static void AddBrush (List<GUIContent> brushList, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs, GameObject prefab, BrushKind brush, ItemKind candy = 0, ColorKind color = 0, bool removeNull = false)
	{
		var texture = GetTexture (() => prefab, string.Format ("{0}x{1}x{2}", brush, candy, color), prefabs, getTexture2D);
		if (texture == null && removeNull) {
			return;
		}
		var name = brush == BrushKind.Candy ? candy.ToString () : (brush == BrushKind.Jelly ? ((CellKind)candy).ToString () : brush.ToString ());
		var label = texture == null ? new GUIContent (Localization.Get (name)) : new GUIContent (texture);
		brushList.Add (label);
		brushKinds.Add (brush);
		brushColors.Add (color);
		brushCandies.Add (candy);
	}

	/// <summary>
	/// Same bookkeeping as the overload above, but takes a ready texture and always falls back to
	/// the localized brush name.
	/// </summary>
	static void AddBrush (List<GUIContent> brushList, Texture2D texture, BrushKind brush, ItemKind candy = 0, ColorKind color = 0, bool removeNull = false)
	{
		if (texture == null && removeNull) {
			return;
		}
		var label = texture == null ? new GUIContent (Localization.Get (brush.ToString ())) : new GUIContent (texture);
		brushList.Add (label);
		brushKinds.Add (brush);
		brushColors.Add (color);
		brushCandies.Add (candy);
	}

	/// <summary>
	/// headerSize starts at addHeight + 50 and grows by 30 for the tutorial header plus whatever
	/// DrawCustomHeader reports. EditCells needs this because it switches to absolute rects that
	/// must start below the layout header. Each Scale+ click multiplies cellScale by 1.1, so one
	/// click from 1.0 makes cells 55 px instead of 50.
	/// </summary>
	public static void DrawEditor (LevelConfig level, Vector2 rectSize, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs, Action save, int addHeight, GUISkin skin)
	{
		var headerSize = addHeight + 50;

		GUILayout.BeginVertical ();
		GUILayout.Label (level.FullName);
		GUILayout.BeginHorizontal ();
		DrawMainButtons (level, save);
		if (GUILayout.Button (Localization.Get ("Scale+"))) {
			cellScale *= 1.1f;
		}
		if (GUILayout.Button (Localization.Get ("Scale-"))) {
			cellScale /= 1.1f;
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();

		GUILayout.BeginHorizontal ();

		int sel;
		// Maps the current mode to its button index and back, so a click changes currentMode
		// during this same pass.
		modeToEnum.TryGetValue (currentMode, out sel);

		// Uses as many columns as there are labels, which puts every mode on one row.
		int newSelection = GUILayout.SelectionGrid (sel, menuNames, menuNames.Length);
		enumToMode.TryGetValue (newSelection, out currentMode);
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();

		if (currentMode == LevelEditorMode.Tutorial) {
			headerSize += 30;
			DrawTutorialHeader (level);
		}

		headerSize += DrawCustomHeader (save);
	
		// The layout group is closed before the absolute-positioned grid is drawn.
		GUILayout.EndVertical ();
		// Only non-Options modes switch to the supplied skin.
		switch (currentMode) {
		case LevelEditorMode.Options:
			EditOptions (level, save, getTexture2D, prefabs);
			break;
		default:
			GUI.skin = skin;
			EditCells (level, rectSize, getTexture2D, prefabs, save, headerSize);
			break;
		}
	}

	/// <summary>
	/// A new step gets one row per currentSection.numberOfRows and per-row column counts from
	/// GetNumberOfColumnsForRow, with a default TutorialCell in each cell. "-" removes only the
	/// last step and does nothing when there are none.
	/// </summary>
	static void DrawTutorialHeader (LevelConfig level)
	{
		if (level.tutorial == null) {
			level.tutorial = new List<TutorialStep> ();
		}
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("+")) {
			TutorialStep t = new TutorialStep ();
			t.rows = new List<TutorialRow> ();
			for (int i = 0; i < currentSection.numberOfRows; ++i) {
				var columns = GetNumberOfColumnsForRow (i);
				TutorialRow r = new TutorialRow ();
				r.cells = new List<TutorialCell> (columns);
				for (int j = 0; j < columns; ++j) {
					r.cells.Add (new TutorialCell ());
				}
				t.rows.Add (r);
			}
			level.tutorial.Add (t);
		}
		if (GUILayout.Button ("-")) {
			if (level.tutorial.Count > 0) {
				level.tutorial.RemoveAt (level.tutorial.Count - 1);
			}
		}

		// The 1-based labels are rebuilt only when the step count changes; three steps give "1",
		// "2", "3".
		if (tutorialNames == null || tutorialNames.Length != level.tutorial.Count) {
			tutorialNames = new string[level.tutorial.Count];
			for (int i = 0; i < level.tutorial.Count; ++i) {
				tutorialNames [i] = string.Format ("{0}", i + 1);
			}
		}

		tutorialStep = GUILayout.SelectionGrid (tutorialStep, tutorialNames, tutorialNames.Length);
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// Draws the option form inside the shared scroll view. The three text fields pass their input
	/// through Utils.LimitLength with caps of 40, 50 and 200. The colour count is clamped to 4–6,
	/// so typing 9 stores 6. The custom hook sits between the time limit and the colour count.
	/// </summary>
	static void EditOptions (LevelConfig level, Action save, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs)
	{
		scrollPosition = GUILayout.BeginScrollView (scrollPosition);

		GUILayout.BeginVertical ();

		StringField ("LevelAuthor", ref level.author, save, x => {
			return Utils.LimitLength (x, 40);
		});
		StringField ("LevelAuthorEmail", ref level.authorEmail, save, x => {
			return Utils.LimitLength (x, 50);
		});
		StringField ("LevelDescription", ref level.description, save, x => {
			return Utils.LimitLength (x, 200);
		});
		IntField ("EditorMoveLimit", ref level.MoveLimit, save, null, true);
		IntField ("EditorTimeLimit", ref level.TimeLimit, save, null, true);
		EditOptionCustom (level, save);
		IntField ("EditorNumberOfColors", ref level.numberOfColours, save, LimitNumberOfColors, true);
		IntField ("EditorTargetScore", ref level.TargetScore, save, null, true);
		IntField ("EditorTargetScore2", ref level.TargetScore2, save, null, true);
		IntField ("EditorTargetScore3", ref level.TargetScore3, save, null, true);

		GUILayout.BeginHorizontal ();

		GUILayout.Label (Localization.Get ("EditorWinCondition"));

		int sel;
		// Win condition is picked from three-per-row buttons through the index maps; save runs
		// only when the chosen value differs from the stored one.
		winToEnum.TryGetValue (level.WinCondition, out sel);
		int newSelection = GUILayout.SelectionGrid (sel, winConditionTexts, 3);
		WinCondition winCondition;
		enumToWin.TryGetValue (newSelection, out winCondition);
		if (winCondition != level.WinCondition) {
			level.WinCondition = winCondition;
			save ();
		}

		GUILayout.EndHorizontal ();
		EditOptionsPostCustom (level, save, getTexture2D, prefabs);

		GUILayout.EndVertical ();
		GUILayout.EndScrollView ();
	}

	/// <summary>
	/// Each entry gets a delete button, a count field, a kind picker and a colour picker. Deleting
	/// changes the list while it is being enumerated, so the loop closes the row's horizontal group
	/// and breaks at once. Continuing would make the enumerator throw, and skipping EndHorizontal
	/// would unbalance the layout groups.
	/// </summary>
	static void EditItemCount (string caption, List<ItemCount> items, Action save, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs)
	{
		GUILayout.Label (Localization.Get (caption));
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("+")) {
			items.Add (new ItemCount ());
			save ();
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
		foreach (var i in items) {
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button ("-")) {
				items.Remove (i);
				save ();
				GUILayout.EndHorizontal ();
				break;
			}
			IntField ("Count", ref i.Count, save, null, true);
			GUILayout.FlexibleSpace ();
			GUILayout.EndHorizontal ();
			EditItemKind (getTexture2D, prefabs, ref i.ItemKind);
			EditItemColor (getTexture2D, prefabs, i.ItemKind, ref i.Color);
		}
	}

	/// <summary>
	/// Same structure as EditItemCount, with an extra Interval field and the colour stored in
	/// ColorKind.
	/// </summary>
	static void EditItemGenerator (string caption, List<ItemGeneratorConfig> items, Action save, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs)
	{
		GUILayout.Label (Localization.Get (caption));
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("+")) {
			items.Add (new ItemGeneratorConfig ());
			save ();
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
		foreach (var i in items) {
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button ("-")) {
				items.Remove (i);
				save ();
				GUILayout.EndHorizontal ();
				break;
			}
			IntField ("Count", ref i.Count, save, null, true);
			IntField ("Interval", ref i.Interval, save, null, true);
			GUILayout.FlexibleSpace ();
			GUILayout.EndHorizontal ();

			EditItemKind (getTexture2D, prefabs, ref i.ItemKind);
			EditItemColor (getTexture2D, prefabs, i.ItemKind, ref i.ColorKind);
		}
	}

	/// <summary>
	/// Per-item-kind caches for the colour picker: textures, colour-to-button and button-to-colour
	/// maps, and the array form SelectionGrid takes. Each kind is built on its first request.
	/// </summary>
	static Dictionary<ItemKind, List<Texture>> countKindsColor = new Dictionary<ItemKind, List<Texture>> ();
	static Dictionary<ItemKind, Dictionary<ColorKind, int>> kindToIntColor = new Dictionary<ItemKind, Dictionary<ColorKind, int>> ();
	static Dictionary<ItemKind, Dictionary<int, ColorKind>> intToKindColor = new Dictionary<ItemKind, Dictionary<int, ColorKind>> ();
	static Dictionary<ItemKind, Texture[]> countKindsColorArray = new Dictionary<ItemKind, Texture[]> ();

	/// <summary>
	/// Returns without drawing when CandyHelper says the kind has no colour. The first call for a
	/// kind makes one button per ColorKind value in enum order, each previewed from that kind and
	/// colour's prefab. Later calls reuse those arrays, which ReloadTextures does not clear. Five
	/// buttons per row.
	/// </summary>
	static void EditItemColor (Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs, ItemKind kind, ref ColorKind color)
	{
		if (!CandyHelper.HasColor (kind)) {
			return;
		}
		List<Texture> countKinds;
		Dictionary<ColorKind, int> kindToInt;
		Dictionary<int, ColorKind> intToKind;
		Texture[] countKindsArray;

		if (!countKindsColor.TryGetValue (kind, out countKinds)) {
			countKinds = new List<Texture> ();
			countKindsColor [kind] = countKinds;
			kindToInt = new Dictionary<ColorKind, int> ();
			kindToIntColor [kind] = kindToInt;
			intToKind = new Dictionary<int, ColorKind> ();
			intToKindColor [kind] = intToKind;
			var number = 0;
			foreach (ColorKind value in Enum.GetValues(typeof(ColorKind))) {
				// Copied into a local so the lambda captures this iteration's value.
				var v = value;
				countKinds.Add (GetTexture (() => prefabs.GetPrefab (kind, v, false), string.Format ("EditItemColor{0}x{1}", kind, value), prefabs, getTexture2D));
				kindToInt [value] = number;
				intToKind [number] = value;
				number++;
			}
			countKindsArray = countKinds.ToArray ();
			countKindsColorArray [kind] = countKindsArray;
		} else {
			kindToInt = kindToIntColor [kind];
			intToKind = intToKindColor [kind];
			countKindsArray = countKindsColorArray [kind];
		}

		GUILayout.BeginHorizontal ();
		int selected = 0;
		kindToInt.TryGetValue (color, out selected);
		int newSelection = GUILayout.SelectionGrid (selected, countKindsArray, 5);
		intToKind.TryGetValue (newSelection, out color);
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// Single shared cache for the item-kind picker, built on first use.
	/// </summary>
	static List<Texture> countKinds;
	static Dictionary<ItemKind, int> kindToInt;
	static Dictionary<int, ItemKind> intToKind;
	static Texture[] countKindsArray;

	/// <summary>
	/// The allowed kinds come from GetAllowedItemKindsForTarget, each previewed with a
	/// Random-colour prefab. The ref parameter receives the kind chosen in the five-per-row grid.
	/// </summary>
	static void EditItemKind (Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs, ref ItemKind color)
	{
		if (countKinds == null) {
			countKinds = new List<Texture> ();
			kindToInt = new Dictionary<ItemKind, int> ();
			intToKind = new Dictionary<int, ItemKind> ();
			var kinds = GetAllowedItemKindsForTarget ();
			int number = 0;
			foreach (ItemKind candyKind in kinds) {
				var ck = candyKind;
				countKinds.Add (GetTexture (() => prefabs.GetPrefab (ck, ColorKind.Random, true), string.Format ("EditItemKind{0}", candyKind), prefabs, getTexture2D));
				kindToInt [candyKind] = number;
				intToKind [number] = candyKind;
				number++;
			}
			countKindsArray = countKinds.ToArray ();
		}

		GUILayout.BeginHorizontal ();
		int selected = 0;
		kindToInt.TryGetValue (color, out selected);
		int newSelection = GUILayout.SelectionGrid (selected, countKindsArray, 5);
		intToKind.TryGetValue (newSelection, out color);
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// The field text is regenerated from the stored value on every call, and parsing happens only
	/// when the text changed. A failed int.TryParse stores 0, so clearing the field or typing "12a"
	/// yields 0 before check and save run. Outside the Unity editor, a leading flexible space
	/// pushes the row to the right. wordWrap false adds a trailing space.
	/// </summary>
	public static void IntField (string caption, ref int value, Action save, Func<int, int> check = null, bool wordWrap = true)
	{
		GUILayout.BeginHorizontal ();
		if (!Application.isEditor) {
			GUILayout.FlexibleSpace ();
		}
		var prev = value.ToString ();
		GUILayout.Label (Localization.Get (caption));
		var now = GUILayout.TextField (prev);
		if (prev != now) {
			int.TryParse (now, out value);
			if (check != null) {
				value = check (value);
			}
			if (save != null) {
				save ();
			}
		}
		if (!wordWrap) {
			GUILayout.FlexibleSpace ();
		}
		GUILayout.EndHorizontal ();

	}

	/// <summary>
	/// Writes and saves only when the toggle state actually flips.
	/// </summary>
	public static void BoolField (string caption, ref bool value, Action save)
	{
		GUILayout.BeginHorizontal ();
		if (!Application.isEditor) {
			GUILayout.FlexibleSpace ();
		}
		var prev = value;
		var now = GUILayout.Toggle (prev, Localization.Get (caption));
		if (prev != now) {
			value = now;
			if (save != null) {
				save ();
			}
		}
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// Works like IntField: unparsable text stores 0, and because the text is rebuilt from the
	/// stored float each pass, typed input reappears in its parsed form.
	/// </summary>
	public static void FloatField (string caption, ref float value, Action save, Func<float, float> check = null)
	{
		GUILayout.BeginHorizontal ();
		if (!Application.isEditor) {
			GUILayout.FlexibleSpace ();
		}
		var prev = value.ToString ();
		GUILayout.Label (Localization.Get (caption));
		var now = GUILayout.TextField (prev);
		if (prev != now) {
			float.TryParse (now, out value);
			if (check != null) {
				value = check (value);
			}
			if (save != null) {
				save ();
			}
		}
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// The check function sees the new text after it is assigned and may replace it before save
	/// runs.
	/// </summary>
	public static void StringField (string caption, ref string value, Action save, Func<string, string> check = null)
	{
		GUILayout.BeginHorizontal ();
		if (!Application.isEditor) {
			GUILayout.FlexibleSpace ();
		}
		var prev = value.ToString ();
		GUILayout.Label (Localization.Get (caption));
		var now = GUILayout.TextField (prev);
		if (prev != now) {
			value = now;
			if (check != null) {
				value = check (value);
			}
			if (save != null) {
				save ();
			}
		}
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// On a cache miss, a texture is created only when prefabs is non-null and getObj returns an
	/// object. The result is then stored even if getTexture2D returned null. A null object leaves
	/// no entry, so the prefab lookup runs again on the next call. getObj is a delegate, so prefab
	/// lookups happen only on misses.
	/// </summary>
	static Texture2D GetTexture (Func<GameObject> getObj, string key, GamePrefabs prefabs, Func<GameObject, Texture2D> getTexture2D)
	{
		Texture2D tex = null;
		if (!textures.TryGetValue (key, out tex)) {
			if (prefabs != null) {
				GameObject obj = getObj ();
				if (obj != null) {
					tex = getTexture2D (obj);
					textures.Add (key, tex);
				}
			}
		}
		return tex;
	}

	/// <summary>
	/// Builds the brush list lazily. The grid is pinned to the right edge, and its height uses
	/// ceiling division: 23 brushes at 7 per row gives (23+6)/7 = 4 rows, so 200 px at cellSize 50.
	/// The selected index then picks the current brush from the parallel lists.
	/// </summary>
	static void DrawPalette (LevelConfig level, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs, int cellSize, int paletteWidth, int brushPerRow, Vector2 rectSize)
	{
		if (brushes == null) {
			FillBushes (getTexture2D, prefabs);
		}
		if (brushes != null) {
			selectedBrush = GUI.SelectionGrid (new Rect (rectSize.x - paletteWidth, 0, paletteWidth, (brushes.Length + brushPerRow - 1) / brushPerRow * cellSize), selectedBrush, brushes, brushPerRow);
			currentBrush = brushKinds [selectedBrush];
			currentBrushColor = brushColors [selectedBrush];
			currentBrushCandy = brushCandies [selectedBrush];
		}
	}

	/// <summary>
	/// Four arrow buttons form a cross to the right of the widest row; at cellSize 50, ↑ is at x
	/// 1000 and y 37.5, and ← and → are at x 975 and 1025 with y 62.5.
	/// </summary>
	static void ShiftButtons (Action save, int cellSize)
	{
		if (GUI.Button (new Rect ((MaxNumberOfColumns + 3.5f) * cellSize, cellSize * 1.25f, 32, 32), "→")) {
			ShiftRight ();
			save ();
		}
		if (GUI.Button (new Rect ((MaxNumberOfColumns + 2.5f) * cellSize, cellSize * 1.25f, 32, 32), "←")) {
			ShiftLeft ();
			save ();
		}
		if (GUI.Button (new Rect ((MaxNumberOfColumns + 3) * cellSize, cellSize * 0.75f, 32, 32), "↑")) {
			ShiftUp ();
			save ();
		}
		if (GUI.Button (new Rect ((MaxNumberOfColumns + 3) * cellSize, cellSize * 1.75f, 32, 32), "↓")) {
			ShiftDown ();
			save ();
		}
	}

	/// <summary>
	/// Moves the window origin left when possible. At offset 0 it instead inserts a default cell at
	/// the start of every row, so the content moves one column right.
	/// </summary>
	public static void ShiftRight ()
	{
		if (currentSection.offsetX > 0) {
			--currentSection.offsetX;
		} else {
			foreach (var row in currentSection.rows) {
				row.cells.Insert (0, LevelConfigBoard.GetDefaultCell ());
			}
		}
	}

	/// <summary>
	/// Advances the window one column. If the window over row 0 now reaches the end of that row's
	/// cells, every row gets a default cell appended; for example, 17 columns plus offset 1 against
	/// 18 cells triggers the append. Only row 0 is measured, and the method requires at least one
	/// row.
	/// </summary>
	public static void ShiftLeft ()
	{
		++currentSection.offsetX;
		if (GetNumberOfColumnsForRow (0) + currentSection.offsetX >= currentSection.rows [0].cells.Count) {
			foreach (var row in currentSection.rows) {
				row.cells.Add (LevelConfigBoard.GetDefaultCell ());
			}
		}
	}

	/// <summary>
	/// Steps the window up, or inserts an empty row at the top when already at offset 0. Then every
	/// row from the window's top is padded with default cells to its column count plus offsetX, so
	/// GetCell finds cells inside the window.
	/// </summary>
	public static void ShiftDown ()
	{
		if (currentSection.offsetY > 0) {
			--currentSection.offsetY;
		} else {
			Row r = new Row ();
			r.cells = new List<CellConfig> ();
			currentSection.rows.Insert (0, r);
		}
		for (int row = currentSection.offsetY; row < currentSection.rows.Count; ++row) {
			while (currentSection.rows [row].cells.Count < GetNumberOfColumnsForRow (row) + currentSection.offsetX) {
				currentSection.rows [row].cells.Add (LevelConfigBoard.GetDefaultCell ());
			}
		}
	}

	/// <summary>
	/// Advances the window one row. FixedHeight returns false, so the append loop does not run here
	/// and only the padding pass applies.
	/// </summary>
	public static void ShiftUp ()
	{
		++currentSection.offsetY;
		while (FixedHeight () && currentSection.offsetY + currentSection.numberOfRows >= currentSection.rows.Count) {
			Row r = new Row ();
			r.cells = new List<CellConfig> ();
			currentSection.rows.Add (r);
		}
		for (int row = currentSection.offsetY; row < currentSection.rows.Count; ++row) {
			while (currentSection.rows [row].cells.Count < GetNumberOfColumnsForRow (row) + currentSection.offsetX) {
				currentSection.rows [row].cells.Add (LevelConfigBoard.GetDefaultCell ());
			}
		}
	}

	/// <summary>
	/// Row is window-relative. Only cells starting with None or Normal are changed, and they become
	/// Normal with a colour from Random.Range with an exclusive upper bound; with 5 colours the
	/// values are 1 through 5. Other items keep their contents.
	/// </summary>
	public static void RandomizeRow (int row, int numberOfColours)
	{
		foreach (CellConfig cell in currentSection.rows[row+currentSection.offsetY].cells) {
			if (cell.startItem == ItemKind.None || cell.startItem == ItemKind.Normal) {
				cell.startItem = ItemKind.Normal;
				cell.startColor = ((ColorKind)UnityEngine.Random.Range (1, numberOfColours + 1));
			}
		}
	}

	/// <summary>
	/// Row index is window-relative and shifted by offsetY before indexing.
	/// </summary>
	public static void ClearRow (int i)
	{
		foreach (CellConfig cell in currentSection.rows[i+currentSection.offsetY].cells) {
			cell.Clear ();
		}
	}

	public static void SetDefaultRow (int i)
	{
		foreach (CellConfig cell in currentSection.rows[i+currentSection.offsetY].cells) {
			cell.SetDefault ();
		}
	}

	/// <summary>
	/// Three buttons beside row y at columnCount plus 0.5, 1 and 1.5 cells: randomize, clear and
	/// default. Each saves afterwards.
	/// </summary>
	static void RowButtons (LevelConfig level, Action save, int columnCount, int cellSize, int y)
	{
		if (GUI.Button (new Rect ((columnCount + 0.5f) * cellSize, cellSize * (y + 0.25f), 32, 32), "R")) {
			RandomizeRow (y, level.numberOfColours);
			save ();
		}
		if (GUI.Button (new Rect ((columnCount + 1) * cellSize, cellSize * (y + 0.25f), 32, 32), "C")) {
			ClearRow (y);
			save ();
		}
		if (GUI.Button (new Rect ((columnCount + 1.5f) * cellSize, cellSize * (y + 0.25f), 32, 32), "?")) {
			SetDefaultRow (y);
			save ();
		}

	}

	/// <summary>
	/// Restores the background colour that EditCells cleared, so the toggles render normally. The
	/// nested checks skip cells the selected step has no entry for, because steps keep the shape
	/// they had when added. Only available cells get two 15 px toggles, 20 px apart, and each
	/// change saves.
	/// </summary>
	static void TutorialEditor (LevelConfig level, Action save, Color originalColor, int y, int x, CellConfig cell, int left, int top, int cellSize)
	{
		GUI.backgroundColor = originalColor;
		if (tutorialStep < level.tutorial.Count) {
			if (level.tutorial [tutorialStep].rows.Count > y) {
				if (level.tutorial [tutorialStep].rows [y].cells.Count > x) {
					TutorialCell tutorialCell = level.tutorial [tutorialStep].rows [y].cells [x];
					Rect boxRect;
					if (cell.isAvalable) {
						boxRect = new Rect (left, top, cellSize, 15);
						top += 20;
						bool prev = tutorialCell.isVisible;
						bool now = GUI.Toggle (boxRect, prev, "visible");
						if (prev != now) {
							tutorialCell.isVisible = now;
							save ();
						}
						boxRect = new Rect (left, top, cellSize, 15);
						bool prev2 = tutorialCell.canMove;
						bool now2 = GUI.Toggle (boxRect, prev2, "can move");
						if (prev2 != now2) {
							tutorialCell.canMove = now2;
							save ();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clearing brushes makes the next palette draw call FillBushes again, and clearing the cache
	/// forces previews to be rendered again.
	/// </summary>
	public static void ReloadTextures ()
	{
		brushes = null;
		textures.Clear ();
	}

	/// <summary>
	/// Checks the coordinate first against the window size and then, after adding the offsets,
	/// against the stored rows; either failure returns null. With offsetX 2, column 3 reads
	/// cells[5].
	/// </summary>
	public static CellConfig GetCell (int column, int row)
	{
		int x = column;
		int y = row;
		if (y < 0 || x < 0 || y >= currentSection.numberOfRows || x >= currentSection.numberOfColumns) {
			return null;
		}
		x += currentSection.offsetX;
		y += currentSection.offsetY;
		if (y < 0 || x < 0 || y >= currentSection.rows.Count || x >= currentSection.rows [y].cells.Count) {
			return null;
		}
		return currentSection.rows [y].cells [x];
	}

	/// <summary>
	/// Closed-interval overlap: [2,3] and [3,5] give max 3 ≤ min 3, so true; [2,3] and [4,5] give 4
	/// &gt; 3, so false.
	/// </summary>
	static bool Crosses (int a1, int a2, int b1, int b2)
	{
		int l = Math.Max (a1, b1);
		int r = Math.Min (a2, b2);
		return l <= r;
	}

	/// <summary>
	/// For a real item, this rejects a footprint that runs past the window. It then clears the
	/// cells under the footprint except the anchor, and clears any other anchored item whose
	/// footprint overlaps. Example: a 2×2 item at (3,4) clears an existing 2-wide item anchored at
	/// (2,4), since columns 2–3 and 3–4 overlap. None always passes.
	/// </summary>
	public static bool CheckItem (int column, int row, ItemKind kind)
	{
		if (kind != ItemKind.None) {
			int width, height;
			CandyHelper.GetCandyDimensions (kind, out width, out height);
			if (column + width > currentSection.numberOfColumns || row + height > currentSection.numberOfRows) {
				return false;
			}
			for (int w = 0; w < width; ++w) {
				for (int h = 0; h < height; ++h) {
					if (w == 0 && h == 0) {
						continue;
					}
					CellConfig cell = GetCell (column + w, row + h);
					if (cell != null) {
						cell.Clear ();
					}
				}
			}
			for (int r = 0; r < currentSection.numberOfRows; ++r) {
				for (int c = 0; c < GetNumberOfColumnsForRow (r); ++c) {
					if (c == column && r == row) {
						continue;
					}
					CellConfig cell = GetCell (c, r);
					if (cell.startItem != ItemKind.None) {
						int w, h;
						CandyHelper.GetCandyDimensions (cell.startItem, out w, out h);
						if (Crosses (column, column + width - 1, c, c + w - 1) &&
						    Crosses (row, row + height - 1, r, r + h - 1)) {
							cell.Clear ();
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Rebuilds the palette and its parallel lists from scratch, and their order fixes the meaning
	/// of selectedBrush. Normal, Bomb, Lock and Linked get one brush per available colour, dropped
	/// when no texture exists. Five special kinds follow with Random colour and a text fallback.
	/// The Empty eraser comes last.
	/// </summary>
	static void FillBushes (Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs)
	{
		var brushList = new List<GUIContent> ();
		brushKinds = new List<BrushKind> ();
		brushColors = new List<ColorKind> ();
		brushCandies = new List<ItemKind> ();
		List<ItemKind> variable;
		variable = new List<ItemKind> (){ ItemKind.Normal, ItemKind.Bomb, ItemKind.Lock, ItemKind.Linked };
		foreach (var v in variable) {
			foreach (var c in Enum.GetValues(typeof(ColorKind))) {
				if (!ColorHelper.Available ((ColorKind)c)) {
					continue;
				}	
				AddBrush (brushList, getTexture2D, prefabs, prefabs.GetPrefab (v, (ColorKind)c), BrushKind.Candy, v, (ColorKind)c, true);
			}
		}
		variable = new List<ItemKind> () { ItemKind.Infected, ItemKind.HiddenColor, ItemKind.Death, ItemKind.Obstacle, ItemKind.AnyColor };
		foreach (var v in variable) {
			AddBrush (brushList, getTexture2D, prefabs, prefabs.GetPrefab (v, ColorKind.Random), BrushKind.Candy, v, ColorKind.Random, false);
		}
		AddBrush (brushList, getTexture2D, prefabs, null, BrushKind.Empty, ItemKind.None, ColorKind.Random, false);

		brushes = brushList.ToArray ();
	}

	/// <summary>
	/// The colour is written for every brush, Empty included. Empty removes only the item and keeps
	/// the cell kind. Candy sets the item and resets the kind to Normal. NoBackground only resets
	/// the kind.
	/// </summary>
	static void PainCell (CellConfig cell, BrushKind brush, ItemKind candy, ColorKind color)
	{
		cell.startColor = color;
		if (brush == BrushKind.Empty) {
			cell.startItem = ItemKind.None;
		} else if (brush == BrushKind.Candy) {
			cell.startItem = candy;
			cell.cellKind = CellKind.Normal;
		} else if (brush == BrushKind.NoBackground) {
			cell.cellKind = CellKind.Normal;
		} else {
			Debug.LogError ("Unknown currentBrush " + brush);
		}
	}

	static void EditOptionCustom (LevelConfig level, Action save)
	{
		// Typing 35 stores 20.
		IntField ("TargetEmptyCells", ref level.TargetEmptyCells, save, x => Mathf.Clamp (x, 0, 20));
	}

	/// <summary>
	/// Draws nothing; it runs after the win-condition row, inside the options scroll view.
	/// </summary>
	static void EditOptionsPostCustom (LevelConfig level, Action save, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs)
	{
	}

	static List<ItemKind> GetAllowedItemKindsForTarget ()
	{
		// With only Normal listed, the item-kind picker shows one button.
		var kinds = new List<ItemKind> () { ItemKind.Normal };
		return kinds;
	}

	/// <summary>
	/// Cell size is round(50 × cellScale) and the palette is 7 brushes wide. In Palette mode the
	/// viewport loses the palette's width. Otherwise the content is widened by 1.5 cells, a 10 px
	/// margin and the palette width so the row and shift buttons can be reached; at scale 1 in
	/// Shift mode that is 18.5 × 50 + 10 + 350 = 1285 px.
	/// </summary>
	static void EditCells (LevelConfig level, Vector2 rectSize, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs, Action save, int headerSize)
	{
		var cellSize = Mathf.RoundToInt (50 * cellScale);
		var brushPerRow = 7;
		var paletteWidth = cellSize * brushPerRow;
		if (currentMode == LevelEditorMode.Palette) {
			DrawPalette (level, getTexture2D, prefabs, cellSize, paletteWidth, brushPerRow, rectSize);
			scrollPosition = GUI.BeginScrollView (new Rect (0, headerSize, rectSize.x - paletteWidth, rectSize.y - headerSize), scrollPosition, new Rect (0, 0, level.MaxNumberOfColumns * cellSize, level.numberOfRows * cellSize));
		} else {
			scrollPosition = GUI.BeginScrollView (new Rect (0, headerSize, rectSize.x, rectSize.y - headerSize), scrollPosition, new Rect (0, 0, (level.MaxNumberOfColumns + 1.5f) * cellSize + 10 + paletteWidth, level.numberOfRows * cellSize));
		}
		if (currentMode == LevelEditorMode.Shift) {
			ShiftButtons (save, cellSize);
		}

		for (int y = 0; y < level.numberOfRows; ++y) {
			var count = GetNumberOfColumnsForRow (y);
			if (currentMode == LevelEditorMode.Shift) {
				RowButtons (level, save, level.MaxNumberOfColumns, cellSize, y);
			}
			for (int x = 0; x < count; ++x) {
				var cell = level.GetCell (x, y);

				// x, y from left top
				var left = (x) * cellSize + 10;
				var top = y * cellSize + 10;
				// Odd rows are shifted half a cell right; at cellSize 50, cell (0,1) lands at left
				// 35, top 60.
				if (y % 2 == 1) {
					left += cellSize / 2;
				}

				// Background, cell kind and item previews are stacked as labels. The item keys
				// include the mode, so each mode caches its own entry.
				Texture2D cellTexture = GetTexture (() => prefabs.Back, "back", prefabs, getTexture2D);

				var jelly = GetTexture (() => prefabs.GetPrefab (cell.cellKind, true), string.Format ("{0}x{1}x{2}x{3}xJelly", cell.startItem, cell.startColor, cell.cellKind, currentMode), prefabs, getTexture2D);
				var candy = GetTexture (() => prefabs.GetPrefab (cell.startItem, cell.startColor, true), string.Format ("{0}x{1}x{2}x{3}xCandy", cell.startItem, cell.startColor, cell.cellKind, currentMode), prefabs, getTexture2D);

				var originalColor = GUI.backgroundColor;
				// A clear background hides the label and button chrome so only the textures show;
				// it is restored after each cell.
				GUI.backgroundColor = Color.clear;
				var buttonRect = new Rect (left, top, cellSize, cellSize);
				int w, h;
				// The outputs land in h then w, and the item label is cellSize × h wide and
				// cellSize × w tall, so it spans the item's width and height in cells from the
				// anchor. The label is skipped when IsCellOverCandy is true.
				CandyHelper.GetCandyDimensions (cell.startItem, out h, out w);
				GUI.Label (buttonRect, new GUIContent (cellTexture));
				GUI.Label (buttonRect, new GUIContent (jelly));
				if (!cell.IsCellOverCandy ()) {
					GUI.Label (new Rect (left, top, cellSize * h, cellSize * w), new GUIContent (candy));
				}

				switch (currentMode) {
				case LevelEditorMode.Palette:
					{
						// An invisible button covers the cell. A Candy brush paints only if
						// CheckItem accepts the footprint, which may first clear overlapping
						// items.
						if (GUI.Button (new Rect (left, top, cellSize, cellSize), string.Empty)) {
							if (currentBrush != BrushKind.Candy || CheckItem (x, y, currentBrushCandy)) {
								PainCell (cell, currentBrush, currentBrushCandy, currentBrushColor);
								save ();
							}
						}
						break;
					}
				case LevelEditorMode.Tutorial:
					{
						TutorialEditor (level, save, originalColor, y, x, cell, left, top, cellSize);
						break;
					}
				}
				GUI.backgroundColor = originalColor;
			}
		}
		GUI.EndScrollView ();
	}

	/// <summary>
	/// Creates a "Level" GameObject carrying a LevelConfig, with the requested number of rows, each
	/// built with Row(i, 17) and an empty cell list.
	/// </summary>
	public static LevelConfig CreateNewLevel (int rows = 8, int columns = 8)
	{
		GameObject level_save = new GameObject ("Level");
		LevelConfig target = level_save.AddComponent<LevelConfig> ();
		target.rows = new List<Row> ();
		for (int i = 0; i < rows; ++i) {
			Row r = new Row (i, 17);
			r.cells = new List<CellConfig> ();
			target.rows.Add (r);
		}
		return target;
	}

	/// <summary>
	/// Yield order sets the button indices used by UpdateTexts.
	/// </summary>
	static IEnumerable<LevelEditorMode> GetAllowedEditorModes ()
	{
		yield return LevelEditorMode.Palette;
		yield return LevelEditorMode.Shift;
		yield return LevelEditorMode.Options;
	}

	/// <summary>
	/// Row+ and Row- delegate to the level and save right after.
	/// </summary>
	static void DrawMainButtons (LevelConfig level, Action save)
	{
		if (GUILayout.Button ("Row+")) {
			level.AddRow ();
			save ();
		}
		if (GUILayout.Button ("Row-")) {
			level.RemoveRow ();
			save ();
		}
	}

	static int LimitNumberOfColors (int x)
	{
		// Values below 4 become 4 and values above 6 become 6.
		return Mathf.Clamp (x, 4, 6);
	}

	/// <summary>
	/// Window state (offsets, visible rows and columns, stored rows) used by shifting, row tools,
	/// GetCell and CheckItem. It is created here and not reassigned anywhere in this class.
	/// </summary>
	static Section currentSection = new Section ();

	public static int GetNumberOfColumnsForRow (int row)
	{
		// Column counts come from LevelConfig's static rule and do not depend on the window
		// offsets.
		return LevelConfig.GetNumberOfColumnsForRow (row);
	}

	static bool FixedHeight ()
	{
		// Returning false keeps ShiftUp from appending rows.
		return false;
	}

	/// <summary>
	/// Width of the widest row; positions the shift and row buttons and sizes the scroll content.
	/// </summary>
	public static int MaxNumberOfColumns { get { return 17; } }

	public static void OnLevelChanged (LevelConfig levelConfig)
	{
		// Stores the level in the static field; DrawEditor still works on the level passed to it.
		level = levelConfig;
	}

	internal static LevelConfig level;
	static BrushKind currentBrush;
	static ColorKind currentBrushColor;
	/// <summary>
	/// Index into brushes and the three parallel lists; DrawPalette copies the matching entries
	/// into the current brush fields.
	/// </summary>
	static int selectedBrush;
	static GUIContent[] brushes;
	static List<BrushKind> brushKinds;
	static List<ItemKind> brushCandies;
	static List<ColorKind> brushColors;
	static ItemKind currentBrushCandy;
	/// <summary>
	/// Scaled by the Scale+ and Scale- buttons; EditCells multiplies it by 50 to get the cell size
	/// in pixels.
	/// </summary>
	static float cellScale = 1.0f;

	/// <summary>
	/// Returns the extra header height; this version adds none.
	/// </summary>
	static int DrawCustomHeader (Action save)
	{
		return 0;
	}

	static void OnPlayCustom (GameLogic gl)
	{
	}
}
