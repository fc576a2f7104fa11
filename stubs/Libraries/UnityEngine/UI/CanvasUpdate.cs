// Stand-in for Unity's CanvasUpdate, ICanvasElement and CanvasUpdateRegistry (UnityEngine.UI): the
// elements queued for a layout or graphic rebuild, run by Canvas.ForceUpdateCanvases or at the end
// of the frame (from the layout components' LateUpdate).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public class CanvasUpdateRegistry
    {
        private static readonly CanvasUpdateRegistry s_Instance = new CanvasUpdateRegistry();
        private readonly List<ICanvasElement> m_LayoutRebuildQueue = new List<ICanvasElement>();
        private readonly List<ICanvasElement> m_GraphicRebuildQueue = new List<ICanvasElement>();
        private bool m_PerformingLayoutUpdate, m_PerformingGraphicUpdate;

        public static CanvasUpdateRegistry instance { get { return s_Instance; } }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { TryRegisterCanvasElementForLayoutRebuild(element); }

        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            // Unity also logs an error when an element is registered during a layout rebuild. This
            // stub only returns false.
            if (element == null || s_Instance.m_PerformingLayoutUpdate || s_Instance.m_LayoutRebuildQueue.Contains(element)) return false;
            s_Instance.m_LayoutRebuildQueue.Add(element);
            return true;
        }

        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            if (element == null || s_Instance.m_PerformingGraphicUpdate || s_Instance.m_GraphicRebuildQueue.Contains(element)) return;
            s_Instance.m_GraphicRebuildQueue.Add(element);
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            s_Instance.m_LayoutRebuildQueue.Remove(element);
            s_Instance.m_GraphicRebuildQueue.Remove(element);
        }

        public static bool IsRebuildingLayout() { return s_Instance.m_PerformingLayoutUpdate; }
        public static bool IsRebuildingGraphics() { return s_Instance.m_PerformingGraphicUpdate; }

        private static bool Alive(ICanvasElement e) { return e != null && !e.IsDestroyed(); }

        /// <summary>Rebuilds the queued layouts (parents before children), then the queued graphics.</summary>
        internal static void PerformUpdate()
        {
            var inst = s_Instance;
            if (inst.m_PerformingLayoutUpdate || inst.m_PerformingGraphicUpdate) return;
            inst.m_PerformingLayoutUpdate = true;
            var layout = new List<ICanvasElement>(inst.m_LayoutRebuildQueue);
            inst.m_LayoutRebuildQueue.Clear();
            layout.RemoveAll(e => !Alive(e));
            layout.Sort((a, b) => Depth(a.transform).CompareTo(Depth(b.transform)));
            for (int u = (int)CanvasUpdate.Prelayout; u <= (int)CanvasUpdate.PostLayout; u++)
                foreach (ICanvasElement e in layout)
                    if (Alive(e)) e.Rebuild((CanvasUpdate)u);
            foreach (ICanvasElement e in layout) e.LayoutComplete();
            inst.m_PerformingLayoutUpdate = false;

            // Unity runs a clipping pass (ClipperRegistry culling) between the layout and graphic
            // passes. This stub has none.
            inst.m_PerformingGraphicUpdate = true;
            var graphics = new List<ICanvasElement>(inst.m_GraphicRebuildQueue);
            inst.m_GraphicRebuildQueue.Clear();
            for (int u = (int)CanvasUpdate.PreRender; u < (int)CanvasUpdate.MaxUpdateValue; u++)
                foreach (ICanvasElement e in graphics)
                    if (Alive(e)) e.Rebuild((CanvasUpdate)u);
            foreach (ICanvasElement e in graphics) if (Alive(e)) e.GraphicUpdateComplete();
            inst.m_PerformingGraphicUpdate = false;
        }

        private static int Depth(Transform t)
        {
            int d = 0;
            for (; t != null; t = t.parent) d++;
            return d;
        }
    }
}
