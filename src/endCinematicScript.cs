/*
 * Plays an end cinematic between two fades and then returns the game to navigation. Start covers
 * the screen, then shows the animator and hides the game UI. Update polls the cinematic's end
 * flag. When it is set, the animator is hidden, the UI restored and the scene revealed. The game
 * then switches to StateNavigate and this object is destroyed.
 */
using System.Collections;
using UnityEngine;

public class endCinematicScript : MonoBehaviour {
    public CanvasGroup fadeImageGroup;
    public GameObject animatorContainer;

    private Drarelin.GameController game;

    public onCinematiqueEnd onCinematiqueEndScript;
    public bool cinematiqueOver;

	// Use this for initialization
	void Start () {
        fadeImageGroup.interactable = true;
        fadeImageGroup.blocksRaycasts = true;
        game = Drarelin.GameController.instance;
        StartCoroutine(Fade(false, StartCinematique));
    }
	
    /// <summary>
    /// start the cinematic
    /// </summary>
    public void StartCinematique()
    {
        animatorContainer.SetActive(true);
        game.uiManager.gameObject.SetActive(false);
        // Alpha drops to 0 at once, with no fade, as the cinematic starts.
        fadeImageGroup.alpha = 0.0f;
    }
	
	// Update is called once per frame
	void Update () {
        if (onCinematiqueEndScript.cinematiqueOver)
        {
            CinematiqueIsOver();
            // The flag is cleared after handling so the end sequence runs once per signal.
            onCinematiqueEndScript.cinematiqueOver = false;
        }
	}

    /// <summary>
    /// when the cinematic is over
    /// </summary>
    public void CinematiqueIsOver()
    {
        // Covers the screen fully before the animator is swapped for the UI, so the swap is not
        // seen.
        fadeImageGroup.alpha = 1;
        animatorContainer.SetActive(false);
        game.uiManager.gameObject.SetActive(true);

        StartCoroutine(Fade(true, StopCinematique));
    }

    /// <summary>
    /// destroy the cinematic's gameobject
    /// </summary>
    public void StopCinematique()
    {
        Drarelin.GameController.instance.SwitchToState<Drarelin.StateNavigate>();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// coroutine weeeeeeeee
    /// </summary>
    IEnumerator Fade(bool fadeIn = true, System.Action onComplete = null)
    {
        // Same directions as the credits fade, but each one takes one second here.
        if (fadeIn)
        {
            fadeImageGroup.alpha = 1;
            yield return Coroutween.Animate(1f, (t) => fadeImageGroup.alpha = Mathf.Lerp(1f, 0f, t));
        }
        else
        {
            fadeImageGroup.alpha = 0;
            yield return Coroutween.Animate(1f, (t) => fadeImageGroup.alpha = Mathf.Lerp(0f, 1f, t));
        }
        if (onComplete != null)
            onComplete();
    }
}
