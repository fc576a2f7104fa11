/*
 * On enable, even in the editor, anchors the first child to the left fifth and splits the rest
 * into equal full-height columns.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICalendarLineFormatter : MonoBehaviour {
	
	public RectTransform[] children;
	
	void OnEnable () {
		if (children != null) {
			int i = 0;
			foreach(var child in children) {
				if (i == 0) {
					child.anchorMin = new Vector2(0f, 0f);
					child.anchorMax = new Vector2(0.2f, 1f);
				} else {
					int ii = i - 1;
					// Seven slots of 0.8/7, about 0.114 each, so the second child spans 0.2 to
					// about 0.314.
					float d = 0.8f/7f;
					child.anchorMin = new Vector2(d * ii + 0.2f, 0f);
					child.anchorMax = new Vector2(d * (ii+1) + 0.2f, 1f);
				}
				i++;
			}
		}
	}
}
