// Stand-in for the game engine's immediate GUI: each control drawn in a frame is recorded, and that
// record is the screen. Buttons and toggles react to the frame's click point.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public class Drawn
        {
            public string kind;
            public string text;
            public Rect rect; // Absolute, clipped to the groups around it.
            public bool enabled;
            public float alpha;
        }

        // A group or area: where its rects start, what it shows, and its layout cursor.
        internal class Group
        {
            public float x, y;
            public Rect clip;
            public float cursorX, cursorY, rowHeight;
            public bool horizontal;
        }

        public static Color color;
        public static Color backgroundColor;
        public static int depth;
        public static bool enabled;
        internal static List<Drawn> drawn = new List<Drawn>();
        internal static int fieldCount;
        internal static Vector2? clickPoint; // Until a control takes the frame's click.
        internal static Stack<Group> groups = new Stack<Group>();
        static readonly GUISkin defaultSkin = new GUISkin();
        static GUISkin currentSkin;

        public static GUISkin skin
        {
            get { return currentSkin; }
            set { currentSkin = value ?? defaultSkin; }
        }

        // The state each OnGUI call starts with.
        internal static void Reset()
        {
            color = new Color(1, 1, 1, 1);
            backgroundColor = color;
            enabled = true;
            skin = null;
            groups.Clear();
            groups.Push(new Group { clip = new Rect(0, 0, Screen.width, Screen.height) });
        }

        // Places a rect of the current group on the screen, clipped to the group.
        static Rect Place(Rect position)
        {
            Group g = groups.Peek();
            float left = System.Math.Max(g.x + position.x, g.clip.x);
            float top = System.Math.Max(g.y + position.y, g.clip.y);
            float right = System.Math.Min(g.x + position.x + position.width, g.clip.x + g.clip.width);
            float bottom = System.Math.Min(g.y + position.y + position.height, g.clip.y + g.clip.height);
            return new Rect(left, top, System.Math.Max(0, right - left), System.Math.Max(0, bottom - top));
        }

        // Records a control where it lies on the screen.
        internal static Rect Record(string kind, string text, Rect position)
        {
            Rect rect = Place(position);
            drawn.Add(new Drawn { kind = kind, text = text, rect = rect, enabled = enabled, alpha = color.a });
            return rect;
        }

        // Records a button or toggle; it takes the frame's click when enabled and under it.
        static bool Clicked(string kind, string text, Rect position)
        {
            Rect rect = Record(kind, text, position);
            if (!enabled || !clickPoint.HasValue || !rect.Contains(clickPoint.Value)) return false;
            clickPoint = null;
            Event.current.type = EventType.Used;
            return true;
        }

        internal static void Push(Rect position)
        {
            Group g = groups.Peek();
            groups.Push(new Group { x = g.x + position.x, y = g.y + position.y, clip = Place(position) });
        }

        public static void BeginGroup(Rect position)
        {
            Push(position);
        }

        public static void EndGroup()
        {
            groups.Pop();
        }

        public static void Label(Rect position, string text)
        {
            Record("Label", text, position);
        }

        /// <summary>
        /// The style is ignored here, so this records the same as the two-argument label. Unity
        /// draws the text with the style's font, size and alignment.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("Label", text, position);
        }

        public static void Box(Rect position, Texture image)
        {
            Record("Box", image?.name, position);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", image?.name, position);
        }

        public static bool Button(Rect position, string text)
        {
            return Clicked("Button", text, position);
        }

        /// <summary>
        /// The style is ignored here; Unity draws the toggle with it.
        /// </summary>
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            return Clicked("Toggle", text, position) ? !value : value;
        }

        // Fields are numbered in draw order; a host may set field N's text for a frame.
        public static string TextField(Rect position, string text, int maxLength)
        {
            return Field(position, text, maxLength, null);
        }

        public static string PasswordField(Rect position, string password, char maskChar, int maxLength)
        {
            return Field(position, password, maxLength, maskChar);
        }

        static string Field(Rect position, string text, int maxLength, char? mask)
        {
            int number = fieldCount++;
            if (enabled && FrameLoop.fields.TryGetValue(number, out string typed))
                text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            Record("Field " + number, mask.HasValue ? new string(mask.Value, text.Length) : text, position);
            return text;
        }
    }

    // Controls placed one under the other in an area, or side by side in a horizontal row.
    public static class GUILayout
    {
        const float LineHeight = 30;

        public static void BeginArea(Rect screenRect)
        {
            GUI.Push(screenRect);
        }

        public static void BeginArea(Rect screenRect, Texture image)
        {
            GUI.Box(screenRect, image);
            GUI.Push(screenRect);
        }

        public static void EndArea()
        {
            GUI.groups.Pop();
        }

        public static void BeginHorizontal()
        {
            GUI.Group g = GUI.groups.Peek();
            g.horizontal = true;
            g.cursorX = 0;
            g.rowHeight = 0;
        }

        public static void EndHorizontal()
        {
            GUI.Group g = GUI.groups.Peek();
            g.horizontal = false;
            g.cursorY += g.rowHeight;
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption { width = width };
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            // Here only the first option's width counts and every label is 30 high. Unity measures
            // the text with its style and applies every option given.
            GUI.Record("Label", text, Next(options.Length > 0 ? options[0].width : 0, LineHeight));
        }

        public static void Box(Texture image)
        {
            GUI.Record("Box", image?.name, Next(image == null ? 0 : image.width, image == null ? LineHeight : image.height));
        }

        static Rect Next(float width, float height)
        {
            GUI.Group g = GUI.groups.Peek();
            if (!g.horizontal)
            {
                g.cursorY += height;
                return new Rect(0, g.cursorY - height, width > 0 ? width : g.clip.width, height);
            }
            g.cursorX += width;
            g.rowHeight = System.Math.Max(g.rowHeight, height);
            return new Rect(g.cursorX - width, g.cursorY, width, height);
        }
    }

    public class GUILayoutOption
    {
        internal float width;
    }

    public class GUISkin
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.ContainsKey(styleName)) styles[styleName] = new GUIStyle();
            return styles[styleName];
        }
    }

    public class GUIStyle
    {
        /// <summary>
        /// A new style starts at font size 25 here. In Unity it starts at 0, which means the font's
        /// own size.
        /// </summary>
        public int fontSize = 25;
        public TextAnchor alignment;
    }

    /// <summary>
    /// Only three of Unity's nine anchors are defined, with the same numbers Unity gives them.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        MiddleCenter = 4
    }
}
