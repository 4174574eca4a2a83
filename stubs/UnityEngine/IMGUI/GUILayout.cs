// Stand-in for Unity's UnityEngine.GUILayout: nothing is laid out, the controls are recorded by GUI.
namespace UnityEngine
{
    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.DoButton(text);
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.DoLabel(text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return GUI.DoTextField(text);
        }

        public static void Space(float pixels)
        {
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        /// <summary>
        /// Scrolling is not simulated: the position comes back unchanged.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        /// <summary>
        /// Width and height are ignored; the option carries nothing.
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
