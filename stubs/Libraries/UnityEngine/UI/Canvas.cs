// Stand-in for Unity's Canvas, CanvasGroup, RenderMode and ICanvasRaycastFilter (UnityEngine, UI
// module): canvas settings as state, the canvas tree, and the group alpha/interaction/raycast flags.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    /// <summary>
    /// Every setting here is only stored and read back, and none of them draws or sorts anything,
    /// whereas Unity's Canvas renders its children by these render modes, camera, plane distance
    /// and sorting values.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_PlaneDistance = 100f;
        [SerializeField] private bool m_PixelPerfect;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

        /// <summary>A root canvas has no canvas above it.</summary>
        public bool isRootCanvas { get { return FindParentCanvas(transform.parent) == null; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Canvas c = FindParentCanvas(transform.parent); c != null; c = FindParentCanvas(c.transform.parent)) root = c;
                return root;
            }
        }

        private static Canvas FindParentCanvas(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>Runs the pending layout rebuilds now rather than at the end of the frame.</summary>
        public static void ForceUpdateCanvases() { UnityEngine.UI.CanvasUpdateRegistry.PerformUpdate(); }
    }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return m_BlocksRaycasts; }
    }
}
