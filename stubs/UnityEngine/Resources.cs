// Stand-in for UnityEngine.Resources: loads by path from Application.dataPath/Resources (images, audio, materials, fonts, and prefabs in the stand-in's text format).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static string indexedRoot;
        static Dictionary<string, List<string>> index;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        internal static Object Load(string path, Type type)
        {
            List<string> files;
            if (!Index().TryGetValue(Key(path), out files))
            {
                return null;
            }
            foreach (string file in files)
            {
                Object asset = AssetOf(file, type);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        // Every asset of that type in the folder and below, by file name (ordinal).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string key = Key(path);
            List<string> files = new List<string>();
            foreach (KeyValuePair<string, List<string>> entry in Index())
            {
                if (key.Length == 0 || entry.Key == key || entry.Key.StartsWith(key + "/", StringComparison.Ordinal))
                {
                    files.AddRange(entry.Value);
                }
            }
            files.Sort((a, b) =>
            {
                int byName = string.CompareOrdinal(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(b));
                return byName != 0 ? byName : string.CompareOrdinal(a, b);
            });
            List<T> found = new List<T>();
            foreach (string file in files)
            {
                T asset = AssetOf(file, typeof(T)) as T;
                if (asset != null)
                {
                    found.Add(asset);
                }
            }
            return found.ToArray();
        }

        static string Key(string path) => (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant();

        // Lower-case path without extension -> files, for the current Application.dataPath.
        static Dictionary<string, List<string>> Index()
        {
            // Only the single folder Application.dataPath/Resources is indexed here, whereas Unity
            // serves assets from every folder named Resources anywhere under the project's assets.
            string root = Path.Combine(Application.dataPath, "Resources");
            if (index != null && indexedRoot == root)
            {
                return index;
            }
            index = new Dictionary<string, List<string>>();
            indexedRoot = root;
            if (Directory.Exists(root))
            {
                List<string> all = new List<string>(Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories));
                all.Sort(string.CompareOrdinal);
                foreach (string file in all)
                {
                    string relative = Path.GetRelativePath(root, file);
                    string key = Key(Path.Combine(Path.GetDirectoryName(relative), Path.GetFileNameWithoutExtension(relative)));
                    List<string> files;
                    if (!index.TryGetValue(key, out files))
                    {
                        files = new List<string>();
                        index[key] = files;
                    }
                    files.Add(file);
                }
            }
            return index;
        }

        // The file's asset of the asked type (same object every time), or null.
        static Object AssetOf(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            Type made;
            switch (ext)
            {
                case ".png":
                case ".jpg":
                case ".jpeg":
                    // Any .png, .jpg or .jpeg file yields a Sprite here, cut from the whole image
                    // with a centred pivot; Unity returns a Sprite from Resources only for a
                    // texture imported as a sprite.
                    made = type.IsAssignableFrom(typeof(Texture2D)) ? typeof(Texture2D) : type.IsAssignableFrom(typeof(Sprite)) ? typeof(Sprite) : null;
                    break;
                case ".wav":
                case ".ogg":
                case ".mp3":
                    made = typeof(AudioClip);
                    break;
                case ".mat":
                    made = typeof(Material);
                    break;
                case ".ttf":
                case ".otf":
                    made = typeof(Font);
                    break;
                case ".prefab":
                    made = typeof(GameObject);
                    break;
                default:
                    made = null;
                    break;
            }
            if (made == null || !type.IsAssignableFrom(made))
            {
                return null;
            }
            string cacheKey = file + "|" + made.Name;
            Object asset;
            if (cache.TryGetValue(cacheKey, out asset))
            {
                return asset;
            }
            if (made == typeof(Texture2D))
            {
                int width;
                int height;
                ReadImageSize(file, out width, out height);
                // Only the name and the width and height from the file header are passed; the
                // pixel data is never read, unlike a texture Unity loads.
                asset = new Texture2D(name, width, height);
            }
            else if (made == typeof(Sprite))
            {
                Texture2D tex = (Texture2D)AssetOf(file, typeof(Texture2D));
                asset = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else if (made == typeof(AudioClip))
            {
                // Audio clips, materials and fonts get only the file name; the file's contents are
                // not read, whereas Unity loads the clip's samples, the material's shader and
                // properties, and the font data.
                asset = new AudioClip(name);
            }
            else if (made == typeof(Material))
            {
                asset = new Material(name);
            }
            else if (made == typeof(Font))
            {
                asset = new Font(name);
            }
            else
            {
                asset = Prefab.Parse(file);
            }
            cache[cacheKey] = asset;
            return asset;
        }

        // PNG: IHDR; JPEG: the first SOF marker.
        static void ReadImageSize(string file, out int width, out int height)
        {
            width = 0;
            height = 0;
            byte[] b = File.ReadAllBytes(file);
            if (b.Length >= 24 && b[0] == 137 && b[1] == 80)
            {
                width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return;
            }
            int i = 2;
            while (i + 9 < b.Length && b[i] == 0xFF)
            {
                byte marker = b[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (b[i + 5] << 8) | b[i + 6];
                    width = (b[i + 7] << 8) | b[i + 8];
                    return;
                }
                i += 2 + ((b[i + 2] << 8) | b[i + 3]);
            }
        }
    }

    // The prefab text format: "Name: Type Type ..." node lines (two spaces per depth) and "@member = value" lines under them.
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>
        /// Unity loads a prefab from its serialized asset; this stub builds a fresh GameObject tree
        /// from the text format above, logs each bad line and skips it, and returns null when no
        /// top-level node line is found.
        /// </summary>
        internal static GameObject Parse(string file)
        {
            string[] lines = File.ReadAllLines(file);
            List<GameObject> path = new List<GameObject>();
            GameObject root = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd();
                string text = line.TrimStart();
                if (text.Length == 0 || text[0] == '#')
                {
                    continue;
                }
                string where = file + ":" + (i + 1);
                int spaces = line.Length - text.Length;
                int depth = spaces / 2;
                if (spaces % 2 != 0)
                {
                    Debug.LogError(where + ": indentation must be two spaces per level");
                    continue;
                }
                if (text[0] == '@')
                {
                    if (depth < 1 || depth > path.Count)
                    {
                        Debug.LogError(where + ": value line without a node");
                        continue;
                    }
                    SetValue(path[depth - 1], text.Substring(1), where);
                    continue;
                }
                int colon = text.IndexOf(':');
                if (colon < 0)
                {
                    Debug.LogError(where + ": expected 'Name: Types'");
                    continue;
                }
                if (depth > path.Count || (depth == 0 && root != null))
                {
                    Debug.LogError(where + ": node has no parent");
                    continue;
                }
                string[] typeNames = text.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                GameObject go = new GameObject(text.Substring(0, colon).Trim(), false, Array.IndexOf(typeNames, "RectTransform") >= 0);
                if (depth == 0)
                {
                    root = go;
                }
                else
                {
                    Transform parent = path[depth - 1].transformField;
                    go.transformField.parentField = parent;
                    parent.children.Add(go.transformField);
                }
                path.RemoveRange(depth, path.Count - depth);
                path.Add(go);
                foreach (string typeName in typeNames)
                {
                    if (typeName == "Transform" || typeName == "RectTransform")
                    {
                        continue;
                    }
                    Type t = FindType(typeName);
                    if (t == null)
                    {
                        Debug.LogError(where + ": unknown component type " + typeName);
                    }
                    else
                    {
                        go.AddComponent(t);
                    }
                }
            }
            if (root == null)
            {
                Debug.LogError(file + ": empty prefab");
            }
            return root;
        }

        // A component type by simple name: the stand-in's first, then every loaded assembly.
        static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            List<Assembly> assemblies = new List<Assembly> { typeof(Object).Assembly };
            try
            {
                // The game's scripts, as Unity names their assembly, even before any of them ran.
                assemblies.Add(Assembly.Load("Assembly-CSharp"));
            }
            catch (IOException)
            {
            }
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly assembly in assemblies)
            {
                Type[] all;
                try
                {
                    all = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types;
                }
                foreach (Type t in all)
                {
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
                    {
                        types[name] = t;
                        return t;
                    }
                }
            }
            return null;
        }

        static void SetValue(GameObject go, string assignment, string where)
        {
            int eq = assignment.IndexOf('=');
            if (eq < 0)
            {
                Debug.LogError(where + ": expected '@member = value'");
                return;
            }
            string key = assignment.Substring(0, eq).Trim();
            string value = assignment.Substring(eq + 1).Trim();
            try
            {
                switch (key)
                {
                    case "active":
                        go.active = (bool)Parse(typeof(bool), value, where);
                        return;
                    case "tag":
                        go.tag = value;
                        return;
                    case "layer":
                        go.layer = (int)Parse(typeof(int), value, where);
                        return;
                    case "localPosition":
                        go.transformField.localPosition = (Vector3)Parse(typeof(Vector3), value, where);
                        return;
                    case "localEulerAngles":
                        go.transformField.localEulerAngles = (Vector3)Parse(typeof(Vector3), value, where);
                        return;
                    case "localScale":
                        go.transformField.localScale = (Vector3)Parse(typeof(Vector3), value, where);
                        return;
                    case "sizeDelta":
                        RectTransform rt = go.transformField as RectTransform;
                        if (rt == null)
                        {
                            Debug.LogError(where + ": sizeDelta needs a RectTransform");
                            return;
                        }
                        rt.sizeDelta = (Vector2)Parse(typeof(Vector2), value, where);
                        return;
                }
                SetMember(go, key, value, where);
            }
            catch (Exception e)
            {
                Debug.LogError(where + ": " + (e.InnerException ?? e).Message);
            }
        }

        // "@Type.member = value": a field or property, public or not, through base classes.
        static void SetMember(GameObject go, string key, string value, string where)
        {
            int dot = key.IndexOf('.');
            if (dot < 0)
            {
                Debug.LogError(where + ": unknown setting " + key);
                return;
            }
            string typeName = key.Substring(0, dot);
            string memberName = key.Substring(dot + 1);
            Component target = null;
            foreach (Component c in go.components)
            {
                for (Type t = c.GetType(); t != null && target == null; t = t.BaseType)
                {
                    if (t.Name == typeName)
                    {
                        target = c;
                    }
                }
            }
            if (target == null)
            {
                Debug.LogError(where + ": " + go.name + " has no " + typeName);
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(memberName, flags);
                if (field != null)
                {
                    field.SetValue(target, Parse(field.FieldType, value, where));
                    return;
                }
                PropertyInfo property = t.GetProperty(memberName, flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Parse(property.PropertyType, value, where));
                    return;
                }
            }
            Debug.LogError(where + ": " + typeName + " has no member " + memberName);
        }

        static object Parse(Type type, string value, string where)
        {
            if (type == typeof(string))
            {
                return value.Replace("\\n", "\n");
            }
            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object asset = Resources.Load(value, type);
                if (asset == null)
                {
                    Debug.LogError(where + ": no " + type.Name + " at " + value);
                }
                return asset;
            }
            string[] parts = value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            float[] f = new float[Math.Max(parts.Length, 4)];
            for (int i = 0; i < parts.Length; i++)
            {
                f[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(f[0], f[1]);
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(f[0], f[1], f[2]);
            }
            if (type == typeof(Vector4))
            {
                return new Vector4(f[0], f[1], f[2], f[3]);
            }
            if (type == typeof(Color))
            {
                return new Color(f[0], f[1], f[2], parts.Length > 3 ? f[3] : 1f);
            }
            if (type == typeof(Rect))
            {
                return new Rect(f[0], f[1], f[2], f[3]);
            }
            throw new FormatException("can't set a value of type " + type.Name);
        }
    }
}
