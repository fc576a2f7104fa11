/*
 * Turns rect size changes into at most one signal per frame: OnRectTransformDimensionsChange only
 * sets a flag, and the next Update dispatches onSizeChange with a null argument and clears the
 * flag.
 */
namespace Drarelin
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using Funk.Signals;

    public class UIRectTransformEventWrap : UIBehaviour
    {
        public SignalDispatcher onSizeChange;
        private bool doSizeChange = false;

        protected override void Awake()
        {
            base.Awake();
            onSizeChange = new SignalDispatcher();
        }

        protected override void OnDestroy()
        {
            onSizeChange.Dispose();
            base.OnDestroy();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            // Several size changes within one frame collapse into a single dispatch on the next
            // Update.
            doSizeChange = true;
        }

        void Update()
        {
            if (doSizeChange)
            {
                if (onSizeChange != null) onSizeChange.Dispatch(null);
                doSizeChange = false;
            }
        }
    }
}
