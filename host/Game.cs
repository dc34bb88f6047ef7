// The host's frame loop and the user's commands: runs frames of 1/30 s, passes the input in as
// Unity would, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using dratetia;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public class Game
    {
        const float kFrame = 1f / 30f;
        static readonly CultureInfo kInvariant = CultureInfo.InvariantCulture;
        static readonly Regex kRichText = new Regex("</?(color|b|i|size)(=[^>]*)?>");

        public readonly Scene Scene;

        public Game()
        {
            UnityEngine.Screen.width = 1920;
            UnityEngine.Screen.height = 1080;
            UnityEngine.Screen.dpi = 96f;
            Scene = new Scene();
            Frames(0.5f);
        }

        public bool HasQuit { get { return Application.QuitRequested; } }

        public void Frames(float seconds)
        {
            int count = Math.Max(1, (int)Math.Round(seconds / kFrame));
            for (int i = 0; i < count && !HasQuit; i++) Runner.Step(kFrame);
        }

        /// <summary>Runs one command line and half a second of frames; returns a message for the user, or null.</summary>
        public string Run(string line)
        {
            var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return null;
            string message = null;
            try
            {
                switch (words[0])
                {
                    case "click": message = Click(line.Trim().Substring(5).Trim()); break;
                    case "tap": Drag(Number(words, 1), Number(words, 2), 0f, 0f); break;
                    case "drag": Drag(Number(words, 1), Number(words, 2), Number(words, 3), Number(words, 4)); break;
                    case "pinch": Pinch(Number(words, 1)); break;
                    case "key": message = Key(words); break;
                    case "wait": Frames(Number(words, 1)); break;
                    case "quit": Application.QuitRequested = true; return null;
                    default: return "Unknown command: " + words[0];
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                return "Usage: click NAME | tap X Y | drag X Y DX DY | pinch D | key KEY [S] | wait S | quit";
            }
            Frames(0.5f);
            return message;
        }

        static float Number(string[] words, int index) { return float.Parse(words[index], kInvariant); }

        string Click(string name)
        {
            Selectable target = null;
            var root = Scene.Popup.activeInHierarchy ? Scene.Popup.transform : Scene.Canvas;
            foreach (var byLabel in new[] { true, false })
            {
                foreach (var selectable in root.GetComponentsInChildren<Selectable>())
                {
                    if (target != null || !selectable.enabled || !selectable.interactable || !OnScreen(selectable.transform as RectTransform)) continue;
                    var label = selectable.GetComponentInChildren<Text>();
                    if (byLabel ? label != null && label.enabled && label.text == name : selectable.name == name) target = selectable;
                }
            }
            if (target is Button button) button.onClick.Invoke();
            else if (target is Toggle toggle)
            {
                // A toggle of a group stays on when pressed again, as Unity's group keeps one on.
                if (toggle.group == null || !toggle.isOn) toggle.isOn = !toggle.isOn;
            }
            else return "No active button or toggle named \"" + name + "\"";
            return null;
        }

        /// <summary>Presses at a point, moves by the offset over several frames and releases: a tap when it doesn't move.</summary>
        void Drag(float x, float y, float dx, float dy)
        {
            Input.mousePosition = new Vector3(x, y, 0f);
            Input.SetKey(KeyCode.Mouse0, true);
            Runner.Step(kFrame);
            int steps = dx == 0f && dy == 0f ? 0 : 10;
            for (int i = 1; i <= steps; i++)
            {
                Input.mousePosition = new Vector3(x + dx * i / steps, y + dy * i / steps, 0f);
                Runner.Step(kFrame);
            }
            Input.SetKey(KeyCode.Mouse0, false);
            Runner.Step(kFrame);
        }

        /// <summary>Two touches around the screen's centre move apart by the distance over several frames.</summary>
        void Pinch(float distance)
        {
            var center = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            const int steps = 10;
            float previous = 300f;
            for (int i = 0; i <= steps; i++)
            {
                float apart = 300f + distance * i / steps;
                float delta = (apart - previous) / 2f;
                previous = apart;
                Input.touches = new[]
                {
                    new Touch { position = center - new Vector2(apart / 2f, 0f), deltaPosition = new Vector2(-delta, 0f) },
                    new Touch { position = center + new Vector2(apart / 2f, 0f), deltaPosition = new Vector2(delta, 0f) },
                };
                Runner.Step(kFrame);
            }
            Input.touches = new Touch[0];
            Runner.Step(kFrame);
        }

        string Key(string[] words)
        {
            KeyCode key;
            if (!Enum.TryParse(words[1], true, out key)) return "Unknown key: " + words[1];
            Input.SetKey(key, true);
            if (words.Length > 2) Frames(Number(words, 2)); else Runner.Step(kFrame);
            Input.SetKey(key, false);
            return null;
        }

        // Screen print -------------------------------------------------------------------------

        static bool OnScreen(RectTransform rect)
        {
            if (rect == null) return false;
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return corners[0].x < UnityEngine.Screen.width && corners[2].x > 0f && corners[0].y < UnityEngine.Screen.height && corners[2].y > 0f;
        }

        /// <summary>The open screen, its texts, pictures and toggles, then what can be tapped in the scene.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            string open = "None";
            for (int i = 0; i < Scene.Canvas.childCount; i++)
            {
                var screen = Scene.Canvas.GetChild(i).GetComponent<ScreenBase>();
                if (screen != null && screen.gameObject.activeSelf) open = screen.name;
            }
            text.AppendLine("== Screen: " + open + " ==");
            PrintUI(Scene.Canvas, text);

            // The scene can be tapped only while the inspection screen is open.
            var lines = new List<string>();
            var saved = Input.mousePosition;
            foreach (var root in open == UILocation.Inspection.ToString() ? Runner.RootObjects : new List<GameObject>())
            {
                foreach (var collider in root.GetComponentsInChildren<InspectionCollider>())
                {
                    var box = collider.GetComponent<BoxCollider>();
                    var point = Scene.Camera.WorldToScreenPoint(collider.transform.TransformPoint(box.center));
                    if (collider.ConnectedTo == null || point.z <= 0f || point.x < 0f || point.y < 0f || point.x > UnityEngine.Screen.width || point.y > UnityEngine.Screen.height) continue;
                    RaycastHit hit;
                    Input.mousePosition = point;
                    if (!Physics.Raycast(Scene.Camera.ScreenPointToRay(point), out hit) || hit.collider != box || InspectionInput.IsAnyInputOnUI()) continue;
                    int item = root.GetComponentsInChildren<Inspectable>().ToList().IndexOf(collider.ConnectedTo) + 1;
                    lines.Add(string.Format(kInvariant, "  {0} of {1} #{2} \"{3}\": tap {4:0} {5:0}", collider.name, collider.ConnectedTo.name, item, collider.ConnectedTo.InspectionData.Name, point.x, point.y));
                }
            }
            Input.mousePosition = saved;
            if (lines.Count > 0)
            {
                text.AppendLine("== Scene ==");
                foreach (var line in lines) text.AppendLine(line);
            }
            return text.ToString();
        }

        static void PrintUI(Transform t, StringBuilder text)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var rect = t as RectTransform;
            if (OnScreen(rect))
            {
                var label = t.GetComponent<Text>();
                // An error alternative's row shows its state beside its text, as a toggle's is shown.
                var alternative = t.parent == null ? null : t.parent.GetComponent<UIErrorAlternative>();
                if (label != null && label.enabled && label.text.Length > 0) text.AppendLine("  " + t.name + ": " + kRichText.Replace(label.text, string.Empty).Replace("\n", " / ") + (alternative == null ? string.Empty : alternative.IsOn ? ": on" : ": off"));
                var image = t.GetComponent<Image>();
                if (image != null && image.enabled && image.sprite != null) text.AppendLine("  " + t.name + ": [" + image.sprite.name + "]");
                var toggle = t.GetComponent<Toggle>();
                if (toggle != null) text.AppendLine("  " + t.name + ": " + (toggle.isOn ? "on" : "off"));
            }
            for (int i = 0; i < t.childCount; i++) PrintUI(t.GetChild(i), text);
        }
    }
}
