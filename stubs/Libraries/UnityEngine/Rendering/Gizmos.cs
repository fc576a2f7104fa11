// Stand-in for Unity's Gizmos (UnityEngine): editor-only drawing; keeps its state and draws nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
