// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent).
// Nothing is drawn: each OnGUI pass records the controls it draws, and a host program can list
// them and click or type into them; the action is answered by the same control in the next pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = "";
		public bool wordWrap;

		public GUIStyle() {}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			wordWrap = other.wordWrap;
		}

		internal static GUIStyle Named(string name)
		{
			GUIStyle style = new GUIStyle();
			style.name = name;
			return style;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle label = GUIStyle.Named("label");
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public sealed class GUILayoutOption {}

	/// One control drawn in an OnGUI pass, as the host sees it.
	public class GuiControl
	{
		public int index;
		public string kind;	// Button, Toggle, Label, TextField or GridCell
		public string text;
		public string label;	// for a text field: the text of the Label drawn just before it
		public bool value;	// a toggle's state, or whether a grid cell is the selected one
		public bool enabled;
		public Rect rect;	// for GUI (not GUILayout) controls: the rect given
	}

	public static class GUI
	{
		static GUISkin defaultSkin;
		static GUISkin currentSkin;
		static List<GuiControl> current = new List<GuiControl>();
		static readonly Stack<string> groups = new Stack<string>();
		// Actions by control number: a null text is a click, any other is the text typed.
		static Dictionary<int, string> next = new Dictionary<int, string>();
		static Dictionary<int, string> active = new Dictionary<int, string>();

		public static List<GuiControl> LastPass = new List<GuiControl>();
		public static Color backgroundColor = Color.white;
		public static Color color = Color.white;
		public static bool enabled = true;

		public static GUISkin skin
		{
			get
			{
				if (currentSkin == null) currentSkin = DefaultSkin();
				return currentSkin;
			}
			set { currentSkin = value != null ? value : DefaultSkin(); }
		}

		static GUISkin DefaultSkin()
		{
			if (defaultSkin == null)
			{
				defaultSkin = new GUISkin();
				defaultSkin.name = "GameSkin";
			}
			return defaultSkin;
		}

		internal static void BeginPass()
		{
			current = new List<GuiControl>();
			active = next;
			next = new Dictionary<int, string>();
			groups.Clear();
			currentSkin = DefaultSkin();
			backgroundColor = Color.white;
			color = Color.white;
			enabled = true;
		}

		internal static void EndPass()
		{
			if (groups.Count > 0) Debug.LogError("GUI Error: " + groups.Peek() + " was begun and not ended; begin and end calls must be balanced");
			groups.Clear();
			active.Clear();
			LastPass = current;
		}

		// ---- host side ----

		/// The control with this number in the next pass answers as clicked.
		public static void ClickControl(int index) { next[index] = null; }

		/// The text field with this number in the next pass returns text.
		public static void TypeInto(int index, string text) { next[index] = text == null ? "" : text; }

		/// Clicks the first button, toggle or grid cell of the last pass with that text.
		public static bool ClickText(string text)
		{
			foreach (GuiControl c in LastPass)
			{
				if (c.text == text && c.kind != "Label" && c.kind != "TextField")
				{
					ClickControl(c.index);
					return true;
				}
			}
			return false;
		}

		/// Types into the text field of the last pass that follows the Label with that text.
		public static bool TypeText(string label, string text)
		{
			foreach (GuiControl c in LastPass)
			{
				if (c.kind == "TextField" && c.label == label)
				{
					TypeInto(c.index, text);
					return true;
				}
			}
			return false;
		}

		/// The last pass's controls, one a line: #N Kind "text" [value].
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GuiControl c in LastPass)
			{
				sb.Append("#").Append(c.index).Append(" ").Append(c.kind).Append(" \"").Append(c.text.Replace("\n", "\\n")).Append("\"");
				if (c.kind == "Toggle" || c.kind == "GridCell") sb.Append(c.value ? " [x]" : " [ ]");
				if (c.label != null) sb.Append(" after \"").Append(c.label).Append("\"");
				if (!c.enabled) sb.Append(" (disabled)");
				if (c.rect.width > 0 || c.rect.height > 0) sb.Append(string.Format(CultureInfo.InvariantCulture, " at {0},{1}", c.rect.x, c.rect.y));
				sb.Append("\n");
			}
			return sb.ToString();
		}

		// ---- recording, shared with GUILayout ----

		// Records a control and tells whether the host acted on it (typed is null for a click).
		static bool Record(string kind, string text, bool value, Rect rect, out string typed)
		{
			GuiControl c = new GuiControl();
			c.index = current.Count;
			c.kind = kind;
			c.text = text == null ? "" : text;
			c.value = value;
			c.enabled = enabled;
			c.rect = rect;
			if (kind == "TextField" && c.index > 0 && current[c.index - 1].kind == "Label") c.label = current[c.index - 1].text;
			current.Add(c);
			if (!active.TryGetValue(c.index, out typed)) return false;
			active.Remove(c.index);
			return enabled;
		}

		static GuiControl Last() { return current[current.Count - 1]; }

		internal static string ContentText(GUIContent content)
		{
			if (content == null) return "";
			if (!string.IsNullOrEmpty(content.text)) return content.text;
			return content.image != null ? content.image.name : "";
		}

		internal static void Push(string group) { groups.Push(group); }

		internal static void Pop(string group)
		{
			if (groups.Count == 0 || groups.Peek() != group)
			{
				Debug.LogError("GUI Error: End" + group + " called without a matching Begin" + group);
				return;
			}
			groups.Pop();
		}

		internal static void DoLabel(Rect rect, string text)
		{
			string typed;
			Record("Label", text, false, rect, out typed);
		}

		internal static bool DoButton(Rect rect, string text)
		{
			string typed;
			return Record("Button", text, false, rect, out typed) && typed == null;
		}

		internal static bool DoToggle(Rect rect, bool value, string text)
		{
			string typed;
			if (Record("Toggle", text, value, rect, out typed) && typed == null) value = !value;
			Last().value = value;
			return value;
		}

		internal static string DoTextField(Rect rect, string text)
		{
			string typed;
			if (Record("TextField", text, false, rect, out typed) && typed != null)
			{
				text = typed;
				Last().text = typed;
			}
			return text == null ? "" : text;
		}

		internal static int DoGrid(Rect rect, int selected, string[] texts, int xCount)
		{
			if (texts.Length == 0 || xCount <= 0) return selected;
			int rows = (texts.Length + xCount - 1) / xCount;
			float w = rect.width / xCount;
			float h = rect.height / rows;
			int first = current.Count;
			int result = selected;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = rect.width > 0 ? new Rect(rect.x + i % xCount * w, rect.y + i / xCount * h, w, h) : rect;
				string typed;
				if (Record("GridCell", texts[i], false, cell, out typed) && typed == null) result = i;
			}
			for (int i = 0; i < texts.Length; i++) current[first + i].value = i == result;
			return result;
		}

		// ---- the GUI calls ----

		public static void Label(Rect position, GUIContent content) { DoLabel(position, ContentText(content)); }

		public static bool Button(Rect position, string text) { return DoButton(position, text); }

		public static bool Toggle(Rect position, bool value, string text) { return DoToggle(position, value, text); }

		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount)
		{
			string[] texts = new string[contents.Length];
			for (int i = 0; i < contents.Length; i++) texts[i] = ContentText(contents[i]);
			return DoGrid(position, selected, texts, xCount);
		}

		/// Returns the scroll position it was given; nothing scrolls without a screen.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Push("ScrollView");
			return scrollPosition;
		}

		public static void EndScrollView() { Pop("ScrollView"); }
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { GUI.Push("Horizontal"); }
		public static void EndHorizontal() { GUI.Pop("Horizontal"); }
		public static void BeginVertical(params GUILayoutOption[] options) { GUI.Push("Vertical"); }
		public static void EndVertical() { GUI.Pop("Vertical"); }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			GUI.Push("LayoutScrollView");
			return scrollPosition;
		}

		public static void EndScrollView() { GUI.Pop("LayoutScrollView"); }

		public static void FlexibleSpace() {}

		public static void Label(string text, params GUILayoutOption[] options) { GUI.DoLabel(new Rect(), text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.DoLabel(new Rect(), text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(new Rect(), text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.DoToggle(new Rect(), value, text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.DoTextField(new Rect(), text); }

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			return GUI.DoGrid(new Rect(), selected, texts, xCount);
		}

		public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options)
		{
			string[] texts = new string[images.Length];
			for (int i = 0; i < images.Length; i++) texts[i] = images[i] != null ? images[i].name : "";
			return GUI.DoGrid(new Rect(), selected, texts, xCount);
		}
	}
}
