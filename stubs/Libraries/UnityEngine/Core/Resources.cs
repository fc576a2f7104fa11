// Stand-in for Unity's Resources (UnityEngine): data files under the output's Resources/ folder, prefabs from [ResourceBuilder] classes, placeholder art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's asynchronous operations finish over later frames. This one is finished from the
    /// start: isDone is always true and progress always 1.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>
    /// Load(path) finds, by path without extension (case-insensitive):
    /// - a [ResourceBuilder(path)] class: its Build() runs once (objects made inside are inert assets) and the result is
    ///   cached; for a Component type the prefab root's component is returned;
    /// - a file AppContext.BaseDirectory/Resources/path.*: TextAsset (text/bytes), a ScriptableObject type (the file's
    ///   JSON poured into CreateInstance(type)), Object (by extension: .mixer AudioMixer JSON, .asset JSON whose
    ///   "m_Script" names its ScriptableObject class, images Texture2D, sounds AudioClip, else TextAsset);
    /// - art (Sprite, Texture, Texture2D, AudioClip, Material and other stand-in asset types): a blank placeholder
    ///   named after the path's last part, file or not, since the game's art is not shipped.
    /// Otherwise null.
    /// </summary>
    public static class Resources
    {
        static Dictionary<string, string> files;                     // key -> file path
        static Dictionary<string, KeyValuePair<string, MethodInfo>> builders;   // key -> (path, Build)
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();   // key|type -> asset

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
        static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant(); }

        internal static void ClearCache()
        {
            assets.Clear();
            files = null;
            builders = null;
        }

        static void Index()
        {
            if (files != null) return;
            files = new Dictionary<string, string>();
            if (Directory.Exists(Root))
                foreach (var f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
                {
                    string ext = Path.GetExtension(f).ToLowerInvariant();
                    if (ext == ".cs" || ext == ".meta") continue;
                    string rel = Path.GetRelativePath(Root, f);
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    files[Key(rel)] = f;
                }
            builders = new Dictionary<string, KeyValuePair<string, MethodInfo>>();
            foreach (var t in Engine.GameTypes())
                foreach (ResourceBuilderAttribute a in t.GetCustomAttributes(typeof(ResourceBuilderAttribute), false))
                {
                    var m = t.GetMethod("Build", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    if (m == null) Debug.LogError("[ResourceBuilder] " + t.FullName + " has no static Build()");
                    else builders[Key(a.path)] = new KeyValuePair<string, MethodInfo>(a.path, m);
                }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Index();
            string key = Key(path);
            Type type = systemTypeInstance ?? typeof(Object);
            if (builders.TryGetValue(key, out var b)) return Fit(Built(key, b.Key, b.Value), type);
            files.TryGetValue(key, out var file);
            string cacheKey = key + "|" + type.FullName;
            if (assets.TryGetValue(cacheKey, out var cached) && !cached.destroyed) return cached;
            Object asset = null;
            try { asset = FromFile(key, file, type); }
            catch (Exception e) { Debug.LogException(e); }
            if (asset != null) assets[cacheKey] = asset;
            return asset;
        }

        static Object Fit(Object asset, Type type)
        {
            if ((object)asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object Built(string key, string path, MethodInfo m)
        {
            if (assets.TryGetValue(key, out var a) && !a.destroyed) return a;
            Engine.assetBuildDepth++;
            try { a = m.Invoke(null, m.GetParameters().Length == 1 ? new object[] { path } : null) as Object; }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); a = null; }
            finally { Engine.assetBuildDepth--; }
            if ((object)a != null)
            {
                if (a is GameObject || string.IsNullOrEmpty(a.name)) a.name = LastPart(path);
                assets[key] = a;
            }
            return a;
        }

        static string LastPart(string path) { string p = path.Replace('\\', '/').TrimEnd('/'); return p.Substring(p.LastIndexOf('/') + 1); }

        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".tif", ".exr" };
        static readonly string[] soundExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        static Object FromFile(string key, string file, Type type)
        {
            string name = LastPart(key);
            if (file != null) name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(Object) && file != null)
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext == ".mixer") type = Engine.FindType("UnityEngine.Audio.AudioMixer") ?? typeof(TextAsset);
                else if (ext == ".asset") type = Engine.FindType((string)JObject.Parse(File.ReadAllText(file))["m_Script"] ?? "") ?? typeof(TextAsset);
                else if (imageExt.Contains(ext)) type = typeof(Texture2D);
                else if (soundExt.Contains(ext)) type = typeof(AudioClip);
                else type = typeof(TextAsset);
            }
            if (type == typeof(TextAsset)) return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null || type.IsAbstract) return null;
                // as a loaded asset: fields first, then Awake/OnEnable
                var so = (ScriptableObject)Copier.NewInstance(type);
                JsonConvert.PopulateObject(File.ReadAllText(file), so, JsonUtility.Settings);
                so.name = name;
                Engine.CallScriptableObject(so, "Awake");
                Engine.CallScriptableObject(so, "OnEnable");
                return so;
            }
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || type == typeof(Object)) return null;
            if (type.Assembly == typeof(Object).Assembly) return Placeholder(type, name);
            return null;
        }

        /// <summary>A blank asset of a stand-in type: its static CreatePlaceholder(string name) if it has one (or a subtype's), else new T().</summary>
        internal static Object Placeholder(Type type, string name)
        {
            var candidates = new[] { type }.Concat(typeof(Object).Assembly.GetTypes().Where(t => t != type && type.IsAssignableFrom(t) && !t.IsAbstract));
            foreach (var t in candidates)
            {
                var m = t.GetMethod("CreatePlaceholder", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
                if (m != null && type.IsAssignableFrom(m.ReturnType)) return (Object)m.Invoke(null, new object[] { name });
            }
            if (type.IsAbstract) return null;
            var o = (Object)Copier.NewInstance(type);
            o.name = name;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        /// <summary>Every asset (builder or file) under the folder, its subfolders too, whose type fits; by path order.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Index();
            string folder = Key(path);
            string prefix = folder.Length == 0 ? "" : folder + "/";
            var keys = builders.Keys.Concat(files.Keys).Where(k => k.StartsWith(prefix) || k == folder).Distinct().OrderBy(k => k, StringComparer.Ordinal);
            var result = new List<Object>();
            foreach (var k in keys)
            {
                var o = Load(k, systemTypeInstance);
                if ((object)o != null && !result.Contains(o)) result.Add(o);
            }
            return (Object[])ToTyped(result, systemTypeInstance);
        }

        static Array ToTyped(List<Object> list, Type t)
        {
            var a = Array.CreateInstance(t, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return a;
        }

        /// <summary>
        /// This only removes the cache entries that hold this object, so a later Load builds or
        /// reads a new one. The object itself is left as it is. GameObjects and components are
        /// accepted too, which Unity refuses for UnloadAsset.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in assets.Where(p => (object)p.Value == assetToUnload).Select(p => p.Key).ToList()) assets.Remove(k);
        }

        /// <summary>
        /// Nothing is unloaded: the cache keeps every asset. Unity frees assets that nothing
        /// references anymore.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
