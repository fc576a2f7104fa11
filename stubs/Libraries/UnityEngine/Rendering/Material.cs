// Stand-in for Unity's Material and Shader (UnityEngine): named shader properties kept in dictionaries.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        // Every shader name resolves to one shared Shader object of that name.
        public static Shader Find(string name)
        {
            // Unity's Shader.Find returns null for a name that has no shader. This stub never
            // does: it makes a Shader of that name on the first request.
            lock (found)
            {
                if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        Material() : this((Shader)null) { }   // for Resources' blank placeholder
        public Material(Shader shader) { this.shader = shader; name = (object)shader != null ? shader.name : ""; }

        // A copy of another material: same shader and property values.
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0);
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var v) ? v : Vector2.one;
    }
}
