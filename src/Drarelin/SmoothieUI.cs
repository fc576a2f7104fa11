/*
 * Keeps a price label, a progress rectangle and a slider for an activity screen, and exposes the
 * slider's normalized value as progress that starts at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;
using Drarelin;

namespace Drarelin {
    public class SmoothieUI : ActivityUI {
        public Text priceText;
        public RectTransform progressRect;
        public Slider progress;

        public override void Awake() {
            base.Awake();
            progress.normalizedValue = 0;
        }

        /// <summary>
        /// The value is normalized, so 0 and 1 map to the slider's own min and max.
        /// </summary>
        public void SetProgress(float value) {
            progress.normalizedValue = value;
        }

        public float GetProgress() {
            return progress.normalizedValue;
        }
    }
}
