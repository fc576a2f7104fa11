/*
 * Converts a RectTransform's position between coordinate systems. GetPosition computes it from
 * localPosition, its own rect and the parent rect. SetPosition works by difference: it measures
 * the gap in the chosen system, scales it back to parent-local units and adds it to
 * anchoredPosition, so one set of formulas serves both ways. SetPositionY and SetHeight build on
 * these two, and SetAnchorsPosition rewrites the anchors. Without a RectTransform parent, the
 * parent size falls back to the screen.
 */
using UnityEngine;

/// <summary>
/// Reads and places UI rectangles in the coordinate systems of CoordinateSystem and
/// AnchorsCoordinateSystem. Positions are of the rect's bottom-left corner, except IgnoreAnchors
/// and ScreenSpacePixels, which give the pivot. flipY measures y down from the top instead.
/// </summary>
public static class RectTransformExtensions
{
	public static RectTransform rectTransform(this Transform transform)
	{
		// Returns null for a plain Transform.
		return transform as RectTransform;
	}

	static Rect ParentRect(RectTransform rt)
	{
		RectTransform parent = rt.parent as RectTransform;
		return parent != null ? parent.rect : new Rect(0, 0, Screen.width, Screen.height);
	}

	static RectTransform CanvasRoot(RectTransform rt)
	{
		RectTransform root = rt;
		while (root.parent as RectTransform != null) root = (RectTransform)root.parent;
		return root;
	}

	static Camera CanvasCamera(RectTransform rt)
	{
		Canvas canvas = rt.GetComponentInParent<Canvas>();
		// An overlay canvas gives a null camera, which RectTransformUtility treats as screen-space
		// overlay.
		return canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
	}

	public static Vector2 GetPosition(this RectTransform rt, CoordinateSystem system = CoordinateSystem.IgnoreAnchors, bool flipY = false)
	{
		Rect pr = ParentRect(rt);
		Vector2 local = rt.localPosition;
		Vector2 position;
		switch (system)
		{
			case CoordinateSystem.IgnoreAnchors:
				// localPosition is the pivot relative to the parent's pivot. Subtracting the
				// parent rect's min measures it from the parent's bottom-left. With a centred
				// 200x100 parent, min is (-100, -50), so a child at local (0, 0) gives (100, 50).
				position = local - pr.min;
				break;
			case CoordinateSystem.IgnoreAnchorsAndPivotNormalized:
				// Adding rect.min moves from the pivot to the own bottom-left corner. A centred
				// 20x20 child at (0, 0) in that parent gives (90, 40), then (0.45, 0.4). pr
				// becomes the unit rect so flipY subtracts from 1.
				position = local + rt.rect.min - pr.min;
				position = new Vector2(position.x / pr.width, position.y / pr.height);
				pr = new Rect(0, 0, 1, 1);
				break;
			case CoordinateSystem.AsChildOfCanvas:
			case CoordinateSystem.AsChildOfCanvasNormalized:
				RectTransform root = CanvasRoot(rt);
				pr = root.rect;
				// The bottom-left corner goes to world space, then into the root's local space,
				// measured from the root's bottom-left.
				position = (Vector2)root.InverseTransformPoint(rt.TransformPoint(rt.rect.min)) - pr.min;
				if (system == CoordinateSystem.AsChildOfCanvasNormalized)
				{
					position = new Vector2(position.x / pr.width, position.y / pr.height);
					pr = new Rect(0, 0, 1, 1);
				}
				break;
			case CoordinateSystem.ScreenSpacePixels:
				// The pivot's world position on screen, in pixels from the bottom-left.
				position = RectTransformUtility.WorldToScreenPoint(CanvasCamera(rt), rt.position);
				pr = new Rect(0, 0, Screen.width, Screen.height);
				break;
			default:
				// Covers the remaining systems, IgnoreAnchorsAndPivot among them: the bottom-left
				// corner in parent units.
				position = local + rt.rect.min - pr.min;
				break;
		}
		// Measured from the top: with height 100, y 30 becomes 70.
		if (flipY) position.y = pr.height - position.y;
		return position;
	}

	public static void SetPosition(this RectTransform rt, Vector2 position, CoordinateSystem system = CoordinateSystem.IgnoreAnchors, bool flipY = false)
	{
		// Gap in the chosen system. With flipY a larger value means lower, so y is negated.
		Vector2 move = position - rt.GetPosition(system, flipY);
		if (flipY) move.y = -move.y;
		Rect pr = ParentRect(rt);
		// Normalized gaps are turned back into units of the rect they were divided by.
		if (system == CoordinateSystem.IgnoreAnchorsAndPivotNormalized)
			move = new Vector2(move.x * pr.width, move.y * pr.height);
		else if (system == CoordinateSystem.AsChildOfCanvasNormalized)
		{
			Rect cr = CanvasRoot(rt).rect;
			move = new Vector2(move.x * cr.width, move.y * cr.height);
		}
		else if (system == CoordinateSystem.ScreenSpacePixels && rt.parent != null)
			move /= Mathf.Max(rt.parent.lossyScale.x, 1e-6f);
		// Moving anchoredPosition shifts the rect by exactly the gap in parent-local units,
		// whatever the anchors.
		rt.anchoredPosition += move;
	}

	public static void SetPositionY(this RectTransform rt, float y, CoordinateSystem system = CoordinateSystem.IgnoreAnchors, bool flipY = false)
	{
		// Keeps x as read in the same system and flip.
		rt.SetPosition(new Vector2(rt.GetPosition(system, flipY).x, y), system, flipY);
	}

	/// <summary>
	/// Sets the height while the bottom edge stays where it is.
	/// </summary>
	public static void SetHeight(this RectTransform rt, float height, CoordinateSystem system = CoordinateSystem.IgnoreAnchors)
	{
		// Captured before resizing, because SetSizeWithCurrentAnchors resizes around the pivot and
		// would move the bottom edge.
		Vector2 bottomLeft = rt.GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot);
		if (system == CoordinateSystem.IgnoreAnchorsAndPivotNormalized || system == CoordinateSystem.AsChildOfCanvasNormalized)
			height *= ParentRect(rt).height;
		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		rt.SetPosition(bottomLeft, CoordinateSystem.IgnoreAnchorsAndPivot);
	}

	/// <summary>
	/// Puts both anchors on one point of the parent, keeping the size; with keepPosition the rect
	/// stays where it was on screen, else its pivot moves onto the point.
	/// </summary>
	public static void SetAnchorsPosition(this RectTransform rt, Vector2 point, AnchorsCoordinateSystem system = AnchorsCoordinateSystem.Default, bool keepPosition = false)
	{
		Rect pr = ParentRect(rt);
		Vector2 anchor = point;
		if (system == AnchorsCoordinateSystem.ScreenSpacePixels)
		{
			RectTransform parent = rt.parent as RectTransform;
			Vector3 world = parent != null ? parent.TransformPoint(pr.center) : Vector3.zero;
			Vector2 centerOnScreen = RectTransformUtility.WorldToScreenPoint(CanvasCamera(rt), world);
			float scale = parent != null ? parent.lossyScale.x : 1f;
			// The screen offset from the parent's centre is divided by the scale and added to the
			// centre to get a local point. That point is then expressed as fractions of the parent
			// rect.
			Vector2 local = (point - centerOnScreen) / Mathf.Max(scale, 1e-6f) + pr.center;
			anchor = new Vector2((local.x - pr.xMin) / pr.width, (local.y - pr.yMin) / pr.height);
		}
		else if (system == AnchorsCoordinateSystem.AsRect)
			anchor = new Vector2((point.x - pr.xMin) / pr.width, (point.y - pr.yMin) / pr.height);
		// Read before the anchors change. With equal anchors, sizeDelta is the full size, which
		// keeps the size unchanged.
		Vector3 was = rt.localPosition;
		Vector2 size = rt.rect.size;
		rt.anchorMin = anchor;
		rt.anchorMax = anchor;
		rt.sizeDelta = size;
		// Otherwise a zero anchoredPosition puts the pivot on the anchor point.
		if (keepPosition) rt.localPosition = was;
		else rt.anchoredPosition = Vector2.zero;
	}
}
