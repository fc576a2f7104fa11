/*
 * A clickable circle whose outline rings shrink toward its center over a given time. Clicks are
 * tested by distance from the center image rather than through its Button, which Awake disables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Drarelin;

public class OrchestraCircle: MonoBehaviour
{
	public Image centerImage;
	public CircleArcUI centerArc;
	private RectTransform centerImageRect;
	private Color baseColor = Color.white;

	[HideInInspector]
	public OrchestraUI orchestraUI;

	[HideInInspector]
	public RectTransform rect;

	[HideInInspector]
	public OrchestraBlob associatedBlob;

	GameController game;

	public UnityEvent onClick;
	private float Radius = 200;

    void Awake()
    {
	    rect = GetComponent<RectTransform>();
	    centerImageRect = centerImage.GetComponent<RectTransform>();
	    Button button = centerImage.GetComponent<Button>();

		if(button != null)
		{
			button.interactable = false;
		}

		// Makes the center arc a full disc at 0.4 of the image size; OnPointerClick reads this
		// radius.
		centerArc.innerRadius = 0f;
		centerArc.radius = 0.4f;
    }

	public void Init()
	{
		game = GameController.instance;
		// Random hue, saturation 0.6 to 1, value 0.8, fully opaque.
		baseColor = UnityEngine.Random.ColorHSV(0f, 1f, 0.6f, 1f, 0.8f, 0.8f, 1f, 1f);
		centerImage.color = baseColor;
		centerImage.color = Color.white;
	}

	CircleArcUI CreateOutline()
	{
		CircleArcUI circle = Instantiate(orchestraUI.noteOutlinePrefab.gameObject, this.rect, false).GetComponent<CircleArcUI>();
		circle.SetupMaterial();
		circle.innerRadius = 0f;
    	circle.radius = 1f;
		circle.UpdateDisplay();
		return circle;
	}

	/// <summary>
	/// Returns the ring so the caller can destroy it early, in which case the coroutine stops.
	/// </summary>
	public CircleArcUI Animate(float duration)
	{
		CircleArcUI circle = CreateOutline();
		StartCoroutine(AnimateCircle(circle, duration));
		return circle;
	}

	IEnumerator AnimateCircle(CircleArcUI circle, float duration)
	{
		for(float t = 0f; t < duration; t += Time.deltaTime)
		{
			// Uses Unity's null check, which is true once the ring has been destroyed elsewhere.
			if(circle == null)
			{
				yield break;
			}
			float t2 = t.Remap(0f, duration, 0f, 1f);
			circle.innerRadius = t2.Remap(0f, 1f, 0.9f, 0.2f);
			circle.radius = t2.Remap(0f, 1f, 1f, 0.3f);
			circle.UpdateDisplay();
			yield return null;
		}
		// Removes the ring shortly after its shrink ends.
		yield return new WaitForSeconds(0.05f);
		if(circle != null && circle.gameObject != null)
		{
			Destroy(circle.gameObject);
		}
	}

	void OnDestroy()
	{
		onClick.RemoveAllListeners();
	}

	public float OnPointerClick(Vector2 screenClickPos)
	{
		// Hit radius in pixels is the image height times the arc radius, halved, plus
		// orchestraUI.notesRadiusAddition; a height of 300 and radius 0.4 give 60 before the
		// addition.
		Radius = centerImageRect.sizeDelta.y * centerArc.radius;
		Debug.Log("RADIUS: " + Radius);
		Radius /= 2;
		Radius += orchestraUI.notesRadiusAddition;
		Vector2 tempCenter = centerImageRect.GetPosition(CoordinateSystem.ScreenSpacePixels, false);
		Vector2 toCenter = tempCenter - screenClickPos;
		// A hit returns its distance from the center and a miss returns float.MaxValue, so a
		// smaller value means a click nearer the center.
		if(toCenter.magnitude <= Radius)
		{
			return toCenter.magnitude;
		}
		else
		{
			return float.MaxValue;
		}
	}
}
