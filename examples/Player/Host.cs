// The host's part: runs frames, turns commands into input and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    public static class Host
    {
        /// <summary>
        /// The scene builder is installed before loading because Load calls it. One frame is then
        /// run so that Start, Update and OnGUI have happened and FrameLoop.screen holds controls
        /// before the first Screen call.
        /// </summary>
        public static void Start(string scene)
        {
            FrameLoop.sceneBuilder = Scenes.Build;
            FrameLoop.Load(scene);
            FrameLoop.Step();
        }

        // Runs one command; returns what went wrong, or null.
        public static string Run(string command)
        {
            // Splits at the first space only, so a caption or typed text may hold spaces: "click
            // Main Menu" gives "click" and "Main Menu".
            string[] words = command.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "click":
                    // Matches the caption exactly among the controls drawn in the last frame. A
                    // disabled control, or one of another kind with that caption, is passed over,
                    // and the first match wins.
                    GUI.Drawn control = FrameLoop.screen.FirstOrDefault(d => (d.kind == "Button" || d.kind == "Toggle") && d.enabled && d.text == rest);
                    if (control == null) return "no enabled button " + rest;
                    // Clicks the centre of the control in GUI coordinates: a button at x 100 with
                    // width 120 is clicked at x 160.
                    FrameLoop.Click(new Vector2(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2));
                    break;
                case "type":
                    string[] field = rest.Split(' ', 2);
                    // The first word must parse as an integer, or int.Parse throws. With no text
                    // after it, the field is set to an empty string.
                    FrameLoop.Type(int.Parse(field[0]), field.Length > 1 ? field[1] : string.Empty);
                    break;
                case "key":
                    FrameLoop.Press(rest.ToLowerInvariant());
                    break;
                case "hit":
                    GameObject target = GameObject.FindGameObjectWithTag(rest);
                    if (target == null) return "no object " + rest;
                    // Flips y because Click takes GUI coordinates, with y down. An object at y 150
                    // is clicked at 768 - 150 = 618, and Step turns that back into an
                    // Input.mousePosition with y 150.
                    FrameLoop.Click(new Vector2(target.transform.position.x, UnityEngine.Screen.height - target.transform.position.y));
                    break;
                case "wait":
                    // Parsed with the invariant culture so that "0.5" reads the same in any
                    // locale. It returns at once, without the two extra frames the other commands
                    // run.
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    return null;
                default:
                    return "commands: click CAPTION, type N TEXT, key NAME, hit TAG, wait SECONDS";
            }
            // The frame with the input, then one that shows its effect.
            Wait(2 * Time.fixedStep);
            return null;
        }

        /// <summary>
        /// Rounds the time to whole frames of Time.fixedStep (1/30 s), so 1 s is 30 frames and 0.01
        /// s is none, and stops early once Application.Quit has been called. While Time.timeScale
        /// is 0 the frames still run but game time stands still.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.fixedStep) && !Application.quitRequested; i++)
            {
                FrameLoop.Step();
            }
        }

        // The controls of the last frame, the visible scene objects and the clips begun since the last screen.
        public static string Screen()
        {
            StringBuilder text = new StringBuilder("-- " + FrameLoop.loadedScene + " --\n");
            // Leaves out controls that are fully transparent or have no area.
            foreach (GUI.Drawn d in FrameLoop.screen.Where(d => d.alpha > 0 && d.rect.width > 0 && d.rect.height > 0))
            {
                // Newlines are escaped so that each control stays on one output line. Alpha is
                // shown only below 1, with two decimals.
                text.Append(d.kind + " \"" + (d.text ?? string.Empty).Replace("\n", "\\n") + "\"" + (d.enabled ? string.Empty : " (disabled)")
                    + (d.alpha < 1 ? " (alpha " + d.alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")" : string.Empty) + "\n");
            }
            // Lists the tags of objects whose Renderer exists and is enabled, which leaves out the
            // devices and info panes that Scenes builds hidden.
            IEnumerable<string> visible = FrameLoop.objects.Where(o => o.GetComponent<Renderer>() != null && o.GetComponent<Renderer>().enabled).Select(o => o.tag);
            text.Append("objects: " + string.Join(" ", visible) + "\n");
            text.Append("sounds: " + string.Join(" ", AudioSource.started));
            // Because of this, a second call in a row shows no sounds.
            AudioSource.started.Clear();
            return text.ToString();
        }
    }
}
