// Stand-in for the Unity engine's immediate-mode GUI: no layout and no drawing. Each control adds
// a line to the frame's record, which the host prints; a button returns true when its text is the
// click the host queued, and the slider returns the value the host queued.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
    }

    public class GUIContent
    {
        public string text, tooltip;
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }

    public class Texture2D : Object
    {
    }

    public class GUIText : Behaviour
    {
        public string text;
    }

    public static class GUI
    {
        public static GUISkin skin;
        public static Color color = Color.white;
        public static List<string> record = new List<string>();
        public static string click;
        public static float? slide;

        // A line break in a button's text reads as a space, so the host can type it.
        public static bool Button(Rect position, string text)
        {
            text = text.Replace('\n', ' ');
            record.Add("button " + text);
            if (text != click)
                return false;
            click = null;
            return true;
        }

        public static bool Button(Rect position, GUIContent content) { return Button(position, content.text); }
        public static void DrawTexture(Rect position, Texture2D image) { record.Add("texture " + image.name + " " + color.a.ToString("0.##")); }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static bool Button(string text) { return GUI.Button(new Rect(), text); }
        public static bool Button(GUIContent content) { return GUI.Button(new Rect(), content); }
        public static void Label(string text) { GUI.record.Add("label " + text); }

        public static float HorizontalSlider(float value, float leftValue, float rightValue)
        {
            if (GUI.slide != null)
                value = Math.Clamp(GUI.slide.Value, leftValue, rightValue);
            GUI.record.Add("slider " + value.ToString("0.##"));
            return value;
        }
    }
}
