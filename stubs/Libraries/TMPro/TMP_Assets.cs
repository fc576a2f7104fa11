// Stand-in for TextMeshPro's assets (TMPro): TMP_Asset, TMP_FontAsset and TMP_SpriteAsset, as
// ScriptableObjects with their material (no glyph tables).
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject
    {
        public int hashCode;
        public Material material;
        public int materialHashCode;
    }

    public class TMP_FontAsset : TMP_Asset { }

    public class TMP_SpriteAsset : TMP_Asset { }
}
