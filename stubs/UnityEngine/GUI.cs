// Plain stand-in for the Unity engine (no Unity runs here): immediate-mode GUI that draws nothing. It keeps
// the texts of the frame's labels, boxes, buttons and grids, and a button clicked by the host returns true once.
using System.Collections.Generic;

namespace UnityEngine {

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public sealed class GUIStyleState {
		public Color textColor;
	}

	public sealed class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;

		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	public static class GUI {
		internal static readonly List<string> sTexts = new List<string>();
		internal static string sClick;

		/// <summary>
		/// The texts drawn in the last frame, in the order they were drawn.
		/// </summary>
		public static readonly List<string> LastFrameTexts = new List<string>();

		/// <summary>
		/// The button or grid item with this text returns true once in the next frame.
		/// </summary>
		public static void Click(string text) { sClick = text; }

		internal static bool Draw(string text, bool clickable) {
			sTexts.Add(text);
			if (!clickable || sClick != text) { return false; }
			sClick = null;
			return true;
		}

		public static void Label(Rect position, string text) { Draw(text, false); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw(text, false); }
		public static void Box(Rect position, string text, GUIStyle style) { Draw(text, false); }
		public static bool Button(Rect position, string text) { return Draw(text, true); }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout {
		public static void BeginArea(Rect screenRect, string text) { GUI.Draw(text, false); }
		public static void EndArea() { }
		public static void Space(float pixels) { }
		public static void Label(string text) { GUI.Draw(text, false); }

		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style) {
			for (int i = 0; i < texts.Length; i++) {
				if (GUI.Draw(texts[i], true)) { selected = i; }
			}
			return selected;
		}
	}
}
