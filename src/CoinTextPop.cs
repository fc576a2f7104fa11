using UnityEngine;
using UnityEngine.UI;
using Drarelin;

/// <summary>
/// A "+N" coin text of the activity screen. It follows a world coin on screen (when given one)
/// and hides itself after its lifetime, so the pool can hand it out again.
/// </summary>
public class CoinTextPop : MonoBehaviour
{
	public Text text;
	public float lifetime = 1f;

	private CoinParticle target;
	private float shownAt;

	public void SetCoinGainText(double inc)
	{
		if (text != null) { text.text = "+" + NumberFormat.formatBigNumber(inc, 2, 3); }
		shownAt = Time.time;
		gameObject.SetActive(true);
	}

	public void FollowCoinParticle(CoinParticle particle)
	{
		target = particle;
		Follow();
	}

	void Update()
	{
		Follow();
		if (Time.time - shownAt >= lifetime)
		{
			target = null;
			gameObject.SetActive(false);
		}
	}

	private void Follow()
	{
		if (target == null) { return; }
		GameController game = GameController.instance;
		if (game == null || game.cameraControl == null || game.cameraControl.cam == null) { return; }
		// On a screen-space canvas a position in pixels is the screen point.
		transform.position = game.cameraControl.cam.WorldToScreenPoint(target.transform.position);
	}
}
