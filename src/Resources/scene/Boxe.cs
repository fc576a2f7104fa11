using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boxing's objects: the punching ball with its Animator (the hits), the boxer cat shown only
/// while playing with its own Animator (the charge), the hit effects and the notes that
/// BoxeBehaviour drops by index: 0/1 simple left/right, 2 double, 3/4 long left/right, 6/7 multiple
/// left/right, 8 the berserk bar (5 is not used). BoxeBehaviour reads a note's kind from its name.
/// </summary>
public static partial class MiniGames
{
	static readonly string[] boxeNotes = { "note_Left", "note_Right", "note_double", "note_long_Left", "note_long_Right", null,
		"note_mult_Left", "note_mult_Right", "note_mult_berserk" };

	static partial void Boxe(BaseActivityObject activityObject, ActivityManager manager)
	{
		PunchingBallObject ball = (PunchingBallObject)activityObject;
		ball.punchingBallAnimator = ball.gameObject.AddComponent<Animator>();
		ball.cat = new GameObject("BoxerCat");
		ball.cat.transform.SetParent(ball.transform, false);
		ball.cat.transform.localPosition = Vector3.back;
		ball.cat.AddComponent<Animator>();
		ball.cat.SetActive(false);
		ball.lowFrapFx = Resources.Load<GameObject>("activity/Boxe/LowFrapFx");
		ball.chargedFrapFx = Resources.Load<GameObject>("activity/Boxe/ChargedFrapFx");
		ball.notes = new GameObject[boxeNotes.Length];
		for (int i = 0; i < boxeNotes.Length; i++)
		{
			if (boxeNotes[i] != null) ball.notes[i] = Resources.Load<GameObject>("activity/Boxe/" + boxeNotes[i]);
		}
	}
}

/// <summary>
/// The boxing's UI prefabs: the hit effects, and the notes, anchored on their lane at the top of
/// the spawn zone and standing on it (pivot at the bottom), 170 high.
/// </summary>
[ResourceBuilder("activity/Boxe/LowFrapFx")]
[ResourceBuilder("activity/Boxe/ChargedFrapFx")]
[ResourceBuilder("activity/Boxe/note_Left")]
[ResourceBuilder("activity/Boxe/note_Right")]
[ResourceBuilder("activity/Boxe/note_double")]
[ResourceBuilder("activity/Boxe/note_long_Left")]
[ResourceBuilder("activity/Boxe/note_long_Right")]
[ResourceBuilder("activity/Boxe/note_mult_Left")]
[ResourceBuilder("activity/Boxe/note_mult_Right")]
[ResourceBuilder("activity/Boxe/note_mult_berserk")]
public static class BoxePrefabsBuilder
{
	public static GameObject Build(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		if (name.EndsWith("Fx")) return UIBuild.Image(name, null, Color.white, "boxe_" + name).gameObject;

		Image note = UIBuild.Image(name, null, Color.white, "boxe_" + name);
		RectTransform r = note.rectTransform;
		float lane = name.Contains("Left") ? 0.25f : name.Contains("Right") ? 0.75f : 0.5f;
		r.anchorMin = r.anchorMax = new Vector2(lane, 1f);
		r.pivot = new Vector2(0.5f, 0f);
		r.sizeDelta = new Vector2(lane == 0.5f ? 840f : 300f, 170f);
		r.anchoredPosition = Vector2.zero;
		BoxeNoteManager manager = note.gameObject.AddComponent<BoxeNoteManager>();
		manager.unclicked = Sprite.CreatePlaceholder("boxe_note_unclicked");
		if (name.Contains("double") || name.Contains("berserk"))
		{
			GameObject left = Side("Left", note.transform, 0.1f, 0.4f);
			GameObject right = Side("Right", note.transform, 0.6f, 0.9f);
			if (name.Contains("berserk"))
			{
				// The bar moves by itself (BoxeBerserkManager): the note manager only marks hits.
				manager.speed = 0f;
				BoxeBerserkManager berserk = note.gameObject.AddComponent<BoxeBerserkManager>();
				berserk.multTapLeft = left;
				berserk.multTapRight = right;
			}
		}
		return note.gameObject;
	}

	static GameObject Side(string name, Transform parent, float xMin, float xMax)
	{
		GameObject go = UIBuild.Image(name, parent, Color.white, "boxe_note_side").gameObject;
		RectTransform r = go.GetComponent<RectTransform>();
		r.anchorMin = new Vector2(xMin, 0f);
		r.anchorMax = new Vector2(xMax, 0f);
		r.pivot = new Vector2(0.5f, 0f);
		r.sizeDelta = new Vector2(0f, 170f);
		r.anchoredPosition = Vector2.zero;
		return go;
	}
}
