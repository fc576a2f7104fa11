/*
 * Runs the credits as a chain of fades, each finishing with a callback that starts the next step.
 * Start covers the screen. StartFadeOut then shows the credits, hides the camera and game UI, and
 * reveals. The back button covers the screen again. StartFadeIn restores the game, and a last
 * reveal destroys this object. The ScenarioBubble is told when credits begin and end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class creditsContainerScript : MonoBehaviour
{
    public CanvasGroup fadeImageGroup;
    public GameObject Credits;
    private Drarelin.GameController game;
    public Button BackBtn;

    public Sprite drarelinLogo;
    public Sprite drarelinParkLogo;

    public Image logo;

    // Use this for initialization
    void Start()
    {
        // The fade image takes input while it covers the screen and releases it once the credits
        // are shown.
        fadeImageGroup.interactable = true;
        fadeImageGroup.blocksRaycasts = true;
        game = Drarelin.GameController.instance;

        if(game != null)
        {
            switch(game.gameSettings.gameType)
            {
                case Drarelin.GameType.DRARELIN:
                case Drarelin.GameType.DRARELIN_B2B:
                    logo.overrideSprite = drarelinLogo;
                    break;

                case Drarelin.GameType.DRARELIN_PARK:
                    logo.overrideSprite = drarelinParkLogo;
                    break;
            }
        }

        // Passing false raises alpha from 0 to 1, covering the screen before the credits appear.
        StartCoroutine(Fade(false, StartFadeOut));
    }

    /// <summary>
    /// fade out
    /// </summary>
    public void StartFadeOut()
    {
        Credits.SetActive(true);
        fadeImageGroup.interactable = false;
        fadeImageGroup.blocksRaycasts = false;
        if (game != null)
        {
            game.cameraControl.gameObject.SetActive(false);
            game.uiManager.gameObject.SetActive(false);
        }
        ScenarioBubble.instance.SetIsInCredits(true);

        StartCoroutine(Fade(true, StartCredits));
    }

    /// <summary>
    /// Empty final step of the reveal; the credits stay up until the back button is pressed.
    /// </summary>
    public void StartCredits()
    {
    }

    public void OnBackBtn()
    {
        StartCoroutine(Fade(false, StartFadeIn));
    }

    public void StartFadeIn()
    {
        Credits.SetActive(false);
        if (game != null)
        {
            game.cameraControl.gameObject.SetActive(true);
            game.uiManager.gameObject.SetActive(true);
        }
        ScenarioBubble.instance.SetIsInCredits(false);

        StartCoroutine(Fade(true, StopCredits));
    }

    /// <summary>
    /// destroy the credits' gameobject
    /// </summary>
    public void StopCredits()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// coroutine weeeeeeeeeee
    /// </summary>
    IEnumerator Fade(bool fadeIn = true, System.Action onComplete = null)
    {
        // True lowers alpha from 1 to 0 over 0.5 seconds, revealing the scene; false raises it
        // from 0 to 1, covering it. The callback runs only after the animation finishes.
        if (fadeIn)
        {
            fadeImageGroup.alpha = 1;
            yield return Coroutween.Animate(0.5f, (t) => fadeImageGroup.alpha = Mathf.Lerp(1f, 0f, t));
        }
        else
        {
            fadeImageGroup.alpha = 0;
            yield return Coroutween.Animate(0.5f, (t) => fadeImageGroup.alpha = Mathf.Lerp(0f, 1f, t));
        }
        if (onComplete != null)
            onComplete();
    }
}
