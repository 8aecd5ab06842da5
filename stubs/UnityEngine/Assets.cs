// Stand-in for Unity's assets and services: Resources, TextAsset, AudioClip, Sprite, textures, Material,
// PlayerPrefs, SceneManager, Debug, Application, Camera. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // A registered prefab, else the text file under Host.ResourcesPath, else a placeholder named after the path.
        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Host.Prefab(path);
                return go == null ? null : type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            // Unity returns null when no asset exists at the path, but Sprite, Texture, AudioClip
            // and Material loads never fail here: each path gets one blank placeholder, cached by
            // type and path.
            if (cache.TryGetValue((type, path), out var asset)) return asset;
            if (type == typeof(TextAsset))
            {
                // Only a .txt file is looked for, while Unity also takes .json, .bytes, .xml, .csv
                // and other text extensions.
                var file = Path.Combine(Host.ResourcesPath, path + ".txt");
                asset = File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
            }
            else if (type == typeof(Sprite)) asset = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(4, 4);
            else if (type == typeof(AudioClip)) asset = new AudioClip();
            else if (type == typeof(Material)) asset = new Material();
            if (asset != null) asset.name = path;
            return cache[(type, path)] = asset;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        public float length { get { return Host.ClipLengths.TryGetValue(name, out var l) ? l : Host.DefaultClipLength; } }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped, while Unity clamps or repeats them by the
        /// texture's wrap mode, which is Repeat for a new Texture2D.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        // Copies the source rectangle of RenderTexture.active to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            if (rt == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    if (sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height) SetPixel(destX + x, destY + y, rt.pixels[sy * rt.width + sx]);
                }
        }

        // Uploads to the GPU in Unity; there is none here.
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;

        /// <summary>
        /// Unity has no parameterless Material constructor; a Unity material is always built from a
        /// shader or another material.
        /// </summary>
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0; }
        // Its float values, as `show` prints them.
        public override string ToString() { return string.Join(" ", floats.Select(kv => kv.Key + " " + kv.Value.ToString(System.Globalization.CultureInfo.InvariantCulture))); }
        internal override Object CloneAsset() { return new Material(this); }
    }

    // Values are kept in PlayerPrefs.txt in the working folder, read on first use and written on every change.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FileName))
                    foreach (var line in File.ReadAllLines(FileName))
                    {
                        var p = line.Split(' ');
                        if (p.Length != 3) continue;
                        var v = Uri.UnescapeDataString(p[2]);
                        values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        /// <summary>
        /// Each change rewrites the whole file at once, whereas Unity writes PlayerPrefs to disk
        /// only on Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(kv =>
                (kv.Value is int ? "i " : kv.Value is float ? "f " : "s ") + Uri.EscapeDataString(kv.Key) + " "
                + Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print("log " + message); }
        /// <summary>
        /// Warnings and errors print exactly like Log, with no level to tell them apart.
        /// </summary>
        public static void LogWarning(object message) { Host.Print("log " + message); }
        public static void LogError(object message) { Host.Print("log " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at false, as in a built player; Unity says true inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
    }

    // Camera.main exists without a scene object; screen and world coordinates are the same.
    public class Camera : Behaviour
    {
        static Camera main_;

        public static Camera main
        {
            get
            {
                if (main_ == null)
                {
                    Host.assetDepth++;
                    main_ = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                    Host.assetDepth--;
                }
                return main_;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // LoadScene takes effect at the end of the current frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Host.CurrentScene }; }
    }
}
