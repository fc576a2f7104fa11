/*
 * Each frame, also in the editor, sets fitter's height to fitting's height plus an offset, never
 * below minHeight. It asks the parent's vertical layout to rebuild only when that size has
 * changed.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CustomContentSizeFitter : MonoBehaviour
{

	public RectTransform fitting;
	public RectTransform fitter;
	public bool vertical;
	public float minHeight;
	public float verticalSizeOffset;
	Vector2 size = Vector2.zero;
	Vector2 lastSize = Vector2.zero;
	public RectTransform layout;

	void Start()
	{
		VerticalLayoutGroup l = transform.parent.GetComponent<VerticalLayoutGroup>();
		if (l != null)
		{
			layout = l.GetComponent<RectTransform>();
		}
	}

	void Update()
	{
		if (fitter == null || fitting == null)
		{
			return;
		}
		if (vertical)
		{
			float h = fitting.sizeDelta.y + verticalSizeOffset;
			// For example, fitting 80 plus offset 20 gives 100, which a minHeight of 120 raises to
			// 120.
			h = h < minHeight ? minHeight : h;
			size.Set(fitter.sizeDelta.x, h);
		}
		


		if (size == lastSize)
		{
			return;
		}

		fitter.sizeDelta = size;
		if (layout != null)
		{
			LayoutRebuilder.MarkLayoutForRebuild(layout);
		}
		lastSize = fitter.sizeDelta;
	}
}
