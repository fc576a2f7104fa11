/*
 * Drives a tap-the-notes activity screen from global EasyTouch touch events. On touch-down it
 * first checks the circular solo button, then picks the note circle nearest the touch and invokes
 * that circle's click. The touchUp flag lets only one circle click through per touch, until the
 * next touch-up. SetupButtons binds each circle's list position to the behaviour's note handler,
 * so indices used by GetCircle and HighlightCircle are positions after the reordering.
 * HighlightCircle returns the arc that Animate creates, and StopCircle destroys it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class OrchestraUI : ActivityUI {
    public Gradient colorGradient;
    public Slider jauge;

    public RectTransform circleParent;
    //The note UI
    public OrchestraCircle notePrefab;
    public CircleArcUI noteOutlinePrefab;
    public Button SoloButton;
    public RectTransform SoloButtonRect;
    [HideInInspector]
    public CircleArcUI SoloButtonCircle;
    [HideInInspector]
    public List<OrchestraCircle> circles;

	private bool _isSoloButtonDown = false;
    [HideInInspector]
    public bool isSoloButtonDown {
        get {
            return _isSoloButtonDown;
        }
        set {
            if (_isSoloButtonDown != value) {
                _isSoloButtonDown = value;
                SoloButton.targetGraphic.color = _isSoloButtonDown ? Color.yellow : Color.red;
            }
        }
    }
    [HideInInspector]
    public bool enableCirclesPointerTest = true;
    public float notesRadiusAddition = 10;
    public override void Awake() {
        base.Awake();
        SoloButton.gameObject.SetActive(false);
        SoloButtonCircle = SoloButtonRect.gameObject.GetComponent<CircleArcUI>();
        jauge.interactable = false;
        jauge.normalizedValue = 0; 
        circles = new List<OrchestraCircle>();

        // These are static events, so OnDestroy must unsubscribe or a destroyed instance would
        // keep receiving touches.
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
    }

    /// <summary>
    /// Stays false from a handled touch-down until the next touch-up.
    /// </summary>
    bool touchUp = true;
    private void EasyTouch_On_TouchUp(HedgehogTeam.EasyTouch.Gesture gesture) {
        touchUp = true;
        // Any touch-up, anywhere on screen, releases the solo button.
        isSoloButtonDown = false;
    }

    private void OnDestroy() {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
    }

    void TestSoloButtonDown(HedgehogTeam.EasyTouch.Gesture gesture) {
        if (!SoloButton.gameObject.activeInHierarchy) {
            return;
        }
        // Hit radius is half of height times arc radius plus the padding. For example, a height of
        // 200, a radius of 1 and padding 10 give 110 pixels, compared against the screen-pixel
        // distance to the touch.
        var maxRange = (SoloButtonRect.sizeDelta.y * SoloButtonCircle.radius);
        maxRange /= 2f;
        maxRange += notesRadiusAddition;
        var position = SoloButtonRect.GetPosition(CoordinateSystem.ScreenSpacePixels, false);
        var res = position - gesture.position;
        if (res.magnitude <= maxRange) {
            isSoloButtonDown = true;
        }
    }

    private void EasyTouch_On_TouchDown(HedgehogTeam.EasyTouch.Gesture gesture) {
        TestSoloButtonDown(gesture);

        // The solo test runs before these gates, so it still fires while circle tests are disabled
        // or a touch is held.
        if (!enableCirclesPointerTest) {
            return;
        }

        if (!touchUp) {
            return;
        }
        
        
        Vector2 position = gesture.position;
        var minDistance = float.MaxValue;
        OrchestraCircle closestCircle = null;
        // OnPointerClick returns a distance and the smallest one wins; ties keep the earlier
        // circle, and null entries are skipped.
        foreach (var c in circles) {
            if (c != null) {
                var distance = c.OnPointerClick(position);
                if (distance < minDistance) {
                    minDistance = distance;
                    closestCircle = c;
                }
            }
        }
        if (closestCircle != null) {
            closestCircle.onClick.Invoke();
        }
        // Cleared even when no circle matched, so nothing else counts until the touch lifts.
        touchUp = false;
    }

    public void SetupButtons(OrchestraBehaviour ob, int maxNotes) {

        circles.Shuffle();
        // Each lambda captures its own copy of i, so it reports its position rather than the final
        // loop value.
        for (int i = 0; i < circles.Count; i++) {
            var c = circles[i];
            var note = i;
            // Clearing first keeps repeated setups from stacking handlers.
            c.onClick.RemoveAllListeners();
            c.onClick.AddListener(() => ob.OnNoteUIClick(note));
        }
        return;
    }

    public OrchestraCircle GetCircle(int ind) {
        // Out-of-range indices return null instead of throwing.
        if (ind < 0 || ind > circles.Count - 1) {
            return null;
        }
        return circles[ind];
    }

    public CircleArcUI HighlightCircle(int index, double duration) {
        if (index > circles.Count - 1 || index < 0) {
            return null;
        }
        var c = circles[index];
        return c.Animate((float)duration);
    }
    public void StopCircle(CircleArcUI c) {
        // A null arc is ignored; otherwise its whole GameObject is destroyed.
        if (c != null && c.gameObject != null) {
            Destroy(c.gameObject);
        }
    }

}
