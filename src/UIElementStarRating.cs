/*
 * A star rating element: Awake connects each star's click to SetRating and starts the rating at
 * zero. SetRating clamps the value, recolours every star's target graphic, and calls onRate every
 * time, including the initial zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rating from 0 to the number of stars: a click on star i sets i+1 and lights stars 0..i.
/// </summary>
public class UIElementStarRating : UIElementBase {
    public Button[] stars;
    public Color onColor = Color.white;
    public Color offColor = new Color(1f, 1f, 1f, 0.3f);
    public Action<UIElementStarRating> onRate;

    protected int rating;

    public int GetRating() {
        return rating;
    }

    public override void Awake() {
        base.Awake();
        for (int i = 0; i < stars.Length; i++) {
            // The loop value is copied into a local on each pass, so each closure keeps its own
            // number instead of sharing i.
            int value = i + 1;
            stars[i].onClick.AddListener(() => SetRating(value));
        }
        SetRating(0);
    }

    public void SetRating(int value) {
        // With 5 stars, 7 clamps to 5 and -1 clamps to 0; a rating of 3 lights stars 0, 1 and 2.
        rating = Mathf.Clamp(value, 0, stars.Length);
        for (int i = 0; i < stars.Length; i++) {
            stars[i].targetGraphic.color = i < rating ? onColor : offColor;
        }
        // This call also fires during Awake's SetRating(0) if onRate is already set.
        if (onRate != null) onRate(this);
    }

    public override void Destroy() {
        foreach (Button b in stars) b.onClick.RemoveAllListeners();
        base.Destroy();
    }
}
