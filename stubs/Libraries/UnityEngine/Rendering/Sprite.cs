// Stand-in for Unity's Sprite (UnityEngine): a rectangle of a texture with a pivot and a pixels-per-unit scale.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;      // in pixels from the rect's bottom-left corner, as Unity's Sprite.pivot
        float m_PixelsPerUnit = 100f;

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;

        // Local bounds in world units, around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                Vector2 center = (m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }

        // pivot is normalized (0..1) over the rect, as in Unity's Sprite.Create.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite
            {
                name = (object)texture != null ? texture.name : "",
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit
            };

        // What Resources hands out for a sprite path: a blank 64x64 sprite, pivot in the middle, named after the path.
        public static Sprite CreatePlaceholder(string name)
        {
            Sprite s = Create(Texture2D.CreatePlaceholder(name), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }
}
