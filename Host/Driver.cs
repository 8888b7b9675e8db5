// Runs the engine's frames and the typed commands: what a user does with pointer and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Driver
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Frames run in real time by the host; tests step them without waiting.</summary>
        public static bool RealTime;

        public static void Frame(KeyCode key = KeyCode.None, bool shift = false)
        {
            Engine.Frame(FrameTime, key == KeyCode.None ? null : new[] { key }, shift ? new[] { KeyCode.LeftShift } : null);
            if (RealTime) Thread.Sleep((int)(FrameTime * 1000));
        }

        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds && !Application.quitRequested; t += FrameTime) Frame();
        }

        /// <summary>An object by its path from its scene root, the first part naming the root.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.TrimEnd('/').Split('/');
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects().Where(r => r.name == parts[0]))
            {
                var found = root.transform;
                foreach (var part in parts.Skip(1)) found = found == null ? null : Child(found, part);
                if (found != null) return found.gameObject;
            }
            throw new ArgumentException("no object at " + path);
        }

        /// <summary>The child a path part names: NAME is the first child so called, NAME#N the N-th.</summary>
        static Transform Child(Transform parent, string part)
        {
            int hash = part.LastIndexOf('#'), n = 1;
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out n)) part = part.Substring(0, hash);
            return parent.Cast<Transform>().Where(c => c.gameObject.name == part).Skip(n - 1).FirstOrDefault();
        }

        public static void Click(string path)
        {
            EventSystem.Click(Find(path));
            Frame();
        }

        /// <summary>Focuses the field as a click does, then types the text into it.</summary>
        public static void Type(string path, string text)
        {
            var go = Find(path);
            EventSystem.Click(go);
            Frame();
            go.GetComponent<InputField>().Type(text);
            Frame();
        }

        /// <summary>The object that has the focus: the EventSystem's selected object.</summary>
        static GameObject Focused => EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;

        /// <summary>A key pressed for one frame; Return first ends the edit of a focused field.</summary>
        public static void Key(KeyCode key, bool shift = false)
        {
            var selected = Focused;
            if (key == KeyCode.Return && selected) selected.GetComponent<InputField>()?.DeactivateInputField();
            Frame(key, shift);
        }

        /// <summary>The texts and pictures on screen, by path, and the focused object.</summary>
        public static string Show()
        {
            var lines = new List<string>();
            var focus = Focused;
            void Walk(Transform t, string path)
            {
                var go = t.gameObject;
                if (!go.activeInHierarchy || go.GetComponent<CanvasGroup>()?.alpha == 0) return;
                if (go == focus) lines.Add($"{path} (focus)");
                var text = go.GetComponent<Text>();
                var image = go.GetComponent<Image>();
                var toggle = go.GetComponent<Toggle>();
                var slider = go.GetComponent<Slider>();
                string color = text == null || text.color.Equals(Color.white) ? "" : $" ({text.color.r:0.#}, {text.color.g:0.#}, {text.color.b:0.#})";
                if (text != null && text.enabled) lines.Add($"{path}: \"{text.text}\"{color}");
                if (image != null && image.enabled && image.sprite != null) lines.Add($"{path} [{image.sprite.name}]");
                if (toggle != null) lines.Add($"{path} ({(toggle.isOn ? "on" : "off")})");
                if (slider != null) lines.Add($"{path} = {slider.value.ToString("0.##", CultureInfo.InvariantCulture)}");
                var seen = new Dictionary<string, int>();
                foreach (Transform child in t)
                {
                    int n = seen[child.gameObject.name] = seen.GetValueOrDefault(child.gameObject.name) + 1;
                    Walk(child, path + "/" + child.gameObject.name + (n > 1 ? "#" + n : ""));
                }
            }
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Walk(root.transform, root.name);
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>Runs one typed command; false for an unknown one.</summary>
        public static bool Run(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string Arg(int i) => words.Length > i ? words[i] : "";
            float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "type": Type(Arg(1), Arg(2)); return true;
                case "click": Click(Arg(1)); return true;
                case "rclick": EventSystem.Click(Find(Arg(1)), PointerEventData.InputButton.Right); break;
                case "scroll": EventSystem.Scroll(Find(Arg(1)), Number(Arg(2))); break;
                case "hover": EventSystem.Enter(Find(Arg(1))); break;
                case "leave": EventSystem.Exit(Find(Arg(1))); break;
                case "select": Find(Arg(1)).GetComponent<Dropdown>().value = int.Parse(Arg(2)); break;
                case "slide": Find(Arg(1)).GetComponent<Slider>().value = Number(Arg(2)); break;
                case "key": Key(Enum.Parse<KeyCode>(Arg(1).Length == 1 && char.IsDigit(Arg(1)[0]) ? "Alpha" + Arg(1) : Arg(1), true), Arg(2) == "shift"); return true;
                case "wait": Wait(Number(Arg(1))); return true;
                case "show": Console.WriteLine(Show()); return true;
                case "quit": Application.Quit(); return true;
                default: return false;
            }
            Frame();
            return true;
        }
    }
}
