// What a player does on the screen: touches (clicks), typing into an input, keys, waiting, and reading the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Start
{
    public static class Player
    {
        /// <summary>The active object at a path from a root (as the screen writes it), or null; a path may also name a unique active object.</summary>
        public static GameObject Find(string path)
        {
            path = path.Trim();
            GameObject go = path.Contains("/") ? SceneKit.AtPath(path) : GameObject.Find(path);
            return go != null && go.activeInHierarchy ? go : null;
        }

        /// <summary>A touch on an active object, as NGUI's camera sends it: press, release, click.</summary>
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            if (go == null) return false;
            UICamera.lastTouchPosition = ScreenPoint(go);
            UICamera.Notify(go, "OnPress", true);
            UICamera.Notify(go, "OnPress", false);
            UICamera.Notify(go, "OnClick", null);
            Engine.Frame();
            return true;
        }

        /// <summary>
        /// A drag from one active object to another, as NGUI sends it: press on the first, a move to the second's
        /// place, the drop on the second (on "-", outside every object: the fallthrough), release.
        /// </summary>
        public static bool Drag(string fromAndTo)
        {
            GameObject from, to;
            if (!Pair(fromAndTo, out from, out to)) return false;
            UICamera.lastTouchPosition = ScreenPoint(from);
            UICamera.Notify(from, "OnPress", true);
            UICamera.lastTouchPosition = ScreenPoint(to);
            UICamera.Notify(from, "OnDrag", new Vector2(20f, 0f));
            UICamera.Notify(to, "OnDrop", from);
            UICamera.Notify(from, "OnPress", false);
            Engine.Frame();
            return true;
        }

        /// <summary>Where an object is on the screen in pixels: NGUI's root lays the screen out around its centre.</summary>
        static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 p = go.transform.root.InverseTransformPoint(go.transform.position);
            return new Vector2(p.x + UnityEngine.Screen.width * 0.5f, p.y + UnityEngine.Screen.height * 0.5f);
        }

        /// <summary>Two fingers: the first holds the first object while the second taps the second one.</summary>
        public static bool Split(string fromAndTo)
        {
            GameObject from, to;
            if (!Pair(fromAndTo, out from, out to)) return false;
            UICamera.currentTouchID = 0;
            UICamera.Notify(from, "OnPress", true);
            UICamera.currentTouchID = 1;
            UICamera.Notify(to, "OnPress", true);
            UICamera.Notify(to, "OnPress", false);
            UICamera.Notify(to, "OnClick", null);
            UICamera.currentTouchID = 0;
            UICamera.Notify(from, "OnPress", false);
            UICamera.currentTouchID = -1;
            Engine.Frame();
            return true;
        }

        /// <summary>
        /// A touch held on an active object: it lands on the object, moves by (dx, dy) screen pixels (OnDrag), stays
        /// for that many seconds of game time and is released. The line is "path dx dy seconds".
        /// </summary>
        public static bool Hold(string line)
        {
            string[] parts = line.Trim().Split(' ');
            int n = parts.Length;
            float dx, dy, seconds;
            if (n < 4 || !Number(parts[n - 3], out dx) || !Number(parts[n - 2], out dy) || !Number(parts[n - 1], out seconds))
                return false;
            GameObject go = Find(string.Join(" ", parts, 0, n - 3));
            if (go == null) return false;
            UICamera.lastTouchPosition = ScreenPoint(go);
            UICamera.Notify(go, "OnPress", true);
            if (dx != 0f || dy != 0f)
            {
                UICamera.lastTouchPosition += new Vector2(dx, dy);
                UICamera.Notify(go, "OnDrag", new Vector2(dx, dy));
            }
            Engine.Run(seconds);
            UICamera.Notify(go, "OnPress", false);
            Engine.Frame();
            return true;
        }

        static bool Number(string text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>Two paths on a line (each may hold spaces), the second may be "-" for the fallthrough.</summary>
        static bool Pair(string line, out GameObject from, out GameObject to)
        {
            for (int cut = line.IndexOf(' '); cut > 0; cut = line.IndexOf(' ', cut + 1))
            {
                from = Find(line.Substring(0, cut));
                string rest = line.Substring(cut + 1).Trim();
                to = rest == "-" ? UICamera.fallThrough : rest.Length > 0 ? Find(rest) : null;
                if (from != null && to != null) return true;
            }
            from = to = null;
            return false;
        }

        /// <summary>Types text into the active input whose path starts the line, then submits it.</summary>
        public static bool Type(string pathAndText)
        {
            for (int cut = pathAndText.Length; cut > 0; cut = pathAndText.LastIndexOf(' ', cut - 1))
            {
                GameObject go = Find(pathAndText.Substring(0, cut));
                UIInput input = go == null ? null : go.GetComponent<UIInput>();
                if (input == null) continue;
                input.text = cut < pathAndText.Length ? pathAndText.Substring(cut + 1) : "";
                input.Submit();
                Engine.Frame();
                return true;
            }
            return false;
        }

        public static void Key(string name)
        {
            Input.Press(name);
            Engine.Frame();
        }

        public static void Wait(float seconds)
        {
            Engine.Run(seconds);
        }

        /// <summary>Each visible label's (or uGUI text's) path and text, and each visible sprite's path and sprite, in tree order.</summary>
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Engine.Roots()) Show(root, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            foreach (UIWidget w in go.GetComponents<UIWidget>())
            {
                if (!w.enabled || w.alpha <= 0f) continue;
                UILabel label = w as UILabel;
                UISprite sprite = w as UISprite;
                if (label != null && label.text.Length == 0) continue;
                if (label != null) sb.Append(SceneKit.PathOf(go)).Append(": ").Append(label.text.Replace("\n", " ")).Append('\n');
                else if (sprite != null) sb.Append(SceneKit.PathOf(go)).Append(" [").Append(sprite.spriteName).Append("]\n");
            }
            foreach (UnityEngine.UI.Text text in go.GetComponents<UnityEngine.UI.Text>())
                if (text.enabled && text.text.Length > 0) sb.Append(SceneKit.PathOf(go)).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
            foreach (Transform child in go.transform) Show(child.gameObject, sb);
        }
    }
}
