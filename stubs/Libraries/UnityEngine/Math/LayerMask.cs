// Stand-in for Unity's LayerMask (UnityEngine): a 32-bit layer mask, and the project's layer names.

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // Unity's built-in layers. The project's own layers (Unity's Tags & Layers settings) take the
        // next free user layer (8..31) the first time a builder names them.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
            {
                int i = System.Array.IndexOf(names, layerName);
                if (i >= 0) return i;
                for (i = 8; i < 32; i++)
                    if (names[i] == null) { names[i] = layerName; return i; }
                return -1;
            }
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }
}
