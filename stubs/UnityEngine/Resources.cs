// Stand-in for Unity's Resources: text assets are read from the game's Resources folder (copied beside the program);
// prefabs (and a component on a prefab) come from builders registered with Engine; missing art is a blank placeholder.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml" };

        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject prefab = Engine.Prefab(path);
                if (prefab != null || type == typeof(GameObject)) return prefab;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
                return null;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Engine.Prefab(path);
                return prefab == null ? null : prefab.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = Path.GetFileName(path);
                return placeholder;
            }
            return null;
        }

        /// <summary>Loads at once; the request is done from the start.</summary>
        public static ResourceRequest LoadAsync(string path)
        {
            ResourceRequest r = new ResourceRequest();
            r.asset = Load(path);
            r.done = true;
            return r;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        public Object asset;
    }
}
