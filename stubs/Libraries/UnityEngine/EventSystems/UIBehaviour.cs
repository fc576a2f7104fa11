// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): the base of the UI components, with
// its lifecycle methods as protected virtuals (the engine finds them by name).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnValidate() { }
        protected virtual void Reset() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
        protected virtual void OnCanvasHierarchyChanged() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }

        /// <summary>True once the component was destroyed (Unity's null check on this).</summary>
        public bool IsDestroyed() { return this == null; }
    }
}
