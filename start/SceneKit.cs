// Builds objects the way a scene file would hold them: by path, with components, and with a component's unset
// UI fields filled by new children named after the field.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Start
{
    public static class SceneKit
    {
        /// <summary>Finds or makes the object at a path such as "UI Root/Camera/Logo".</summary>
        public static GameObject Path(string path)
        {
            string[] parts = path.Split('/');
            GameObject current = null;
            foreach (GameObject root in Engine.Roots())
                if (root.name == parts[0]) { current = root; break; }
            if (current == null) current = new GameObject(parts[0]);
            for (int i = 1; i < parts.Length; i++)
            {
                Transform child = current.transform.Find(parts[i]);
                current = child != null ? child.gameObject : Child(current, parts[i]);
            }
            return current;
        }

        /// <summary>A new child of an object, for prefabs, which are not in the scene that Path searches.</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        public static T Add<T>(string path) where T : Component
        {
            return Path(path).AddComponent<T>();
        }

        public static UILabel Label(string path, string text)
        {
            UILabel label = Add<UILabel>(path);
            label.text = text;
            return label;
        }

        public static UISprite Sprite(string path, string spriteName)
        {
            UISprite sprite = Add<UISprite>(path);
            sprite.spriteName = spriteName;
            return sprite;
        }

        /// <summary>A button that sends functionName to target when clicked.</summary>
        public static UIButtonMessage Button(string path, GameObject target, string functionName)
        {
            UIButtonMessage message = Add<UIButtonMessage>(path);
            message.target = target;
            message.functionName = functionName;
            return message;
        }

        /// <summary>
        /// The object's path from its root; where siblings share a name (the rows of a list), the second and later
        /// carry their place among them: "List/Profile(Clone)[2]".
        /// </summary>
        public static string PathOf(GameObject go)
        {
            string path = NameOf(go.transform);
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = NameOf(t) + "/" + path;
            return path;
        }

        static string NameOf(Transform t)
        {
            int place = 1;
            foreach (Transform sibling in Siblings(t))
            {
                if (sibling == t) break;
                if (sibling.name == t.name) place++;
            }
            return place > 1 ? t.name + "[" + place + "]" : t.name;
        }

        /// <summary>The object at a path as PathOf writes it, or null.</summary>
        public static GameObject AtPath(string path)
        {
            Transform current = null;
            foreach (string part in path.Split('/'))
            {
                string name = part;
                int place = 1;
                int open = part.LastIndexOf('[');
                if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out place))
                    name = part.Substring(0, open);
                else
                    place = 1;
                Transform found = null;
                foreach (Transform t in current == null ? RootTransforms() : Children(current))
                {
                    if (t.name != name) continue;
                    if (--place == 0)
                    {
                        found = t;
                        break;
                    }
                }
                if (found == null) return null;
                current = found;
            }
            return current == null ? null : current.gameObject;
        }

        static List<Transform> Siblings(Transform t)
        {
            return t.parent == null ? RootTransforms() : Children(t.parent);
        }

        static List<Transform> Children(Transform t)
        {
            List<Transform> list = new List<Transform>();
            foreach (Transform child in t) list.Add(child);
            return list;
        }

        static List<Transform> RootTransforms()
        {
            List<Transform> list = new List<Transform>();
            foreach (GameObject root in Engine.Roots()) list.Add(root.transform);
            return list;
        }

        /// <summary>Gives each unset UI field of the component a new child named after the field.</summary>
        public static void Fill(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) as UnityEngine.Object != null) continue;
                Type type = f.FieldType;
                if (type != typeof(GameObject) && !typeof(UIWidget).IsAssignableFrom(type) && type != typeof(Transform)) continue;
                GameObject child = Child(c.gameObject, f.Name);
                if (type == typeof(GameObject)) f.SetValue(c, child);
                else if (type == typeof(Transform)) f.SetValue(c, child.transform);
                else f.SetValue(c, child.AddComponent(type));
            }
        }
    }
}
