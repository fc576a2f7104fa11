// Stand-in for Unity's RectTransformUtility (UnityEngine, UI module): world to screen points for UI
// placement (no camera = a screen-space overlay canvas, whose world space is the screen).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}
