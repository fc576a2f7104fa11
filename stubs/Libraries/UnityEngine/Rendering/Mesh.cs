// Stand-in for Unity's Mesh and MeshFilter (UnityEngine): a mesh is only its local bounds here.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Bounds bounds;

    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // Unity copies the shared mesh on first access; the stand-in's meshes are read-only bounds, so it shares it.
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }
}
