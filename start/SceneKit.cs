// Builds objects the way a scene file would hold them: by path, with components, and with a component's unset
// UI fields filled by new children named after the field.
using System;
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
                if (root.name == parts[0] && !root.destroyed()) { current = root; break; }
            if (current == null) current = new GameObject(parts[0]);
            for (int i = 1; i < parts.Length; i++)
            {
                Transform child = current.transform.Find(parts[i]);
                if (child == null)
                {
                    GameObject go = new GameObject(parts[i]);
                    go.transform.parent = current.transform;
                    child = go.transform;
                }
                current = child.gameObject;
            }
            return current;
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

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>Gives each unset UI field of the component a new child named after the field.</summary>
        public static void Fill(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) as UnityEngine.Object != null) continue;
                Type type = f.FieldType;
                if (type != typeof(GameObject) && !typeof(UIWidget).IsAssignableFrom(type) && type != typeof(Transform)) continue;
                GameObject child = new GameObject(f.Name);
                child.transform.parent = c.transform;
                if (type == typeof(GameObject)) f.SetValue(c, child);
                else if (type == typeof(Transform)) f.SetValue(c, child.transform);
                else f.SetValue(c, child.AddComponent(type));
            }
        }

        static bool destroyed(this GameObject go)
        {
            return go == null;
        }
    }
}
