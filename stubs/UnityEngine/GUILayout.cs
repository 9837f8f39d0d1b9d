// Stand-in for UnityEngine.GUILayout: layout calls lay nothing out; Button and Toggle answer to the clicks the host injected.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.TakeClick(text);
		}

		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.TakeClick(content.text);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
		}

		/// <summary>
		/// A click flips the value.
		/// </summary>
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.TakeClick(text) ? !value : value;
		}

		/// <summary>
		/// The text comes back as given because no typing reaches this stub, while Unity returns
		/// the edited text.
		/// </summary>
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return text;
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginArea(Rect screenRect, GUIStyle style)
		{
		}

		public static void EndArea()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, params GUILayoutOption[] options)
		{
			return value;
		}

		/// <summary>
		/// The option here keeps no width, unlike Unity's.
		/// </summary>
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}
	}
}
