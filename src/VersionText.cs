/*
 * Shows a debug label with the game version, game type and remaining days. Start clears the text,
 * waits frame by frame for GameController.instance, then either destroys the object in RELEASE
 * builds or enables every child Shadow, inactive ones included. Update rewrites the text each
 * frame once the schedule service exists.
 */
using UnityEngine;
using System.Collections;
using Drarelin;
using UnityEngine.UI;

public class VersionText : MonoBehaviour
{
    public UnityEngine.UI.Text text;

    GameController game;

    bool doUpdate = true;
    IEnumerator Start()
    {
        text.text = string.Empty;

        game = GameController.instance;
        yield return null;
        while (game == null)
        {
            yield return null;
            game = GameController.instance;
        }

        // Do not display in production
        if (game.gameSettings.releaseType == ReleaseType.RELEASE)
        {
            Destroy(gameObject);
            // Stops Update from reading settings before the destroy completes.
            doUpdate = false;
            yield break;
        }

        var listShadow = GetComponentsInChildren<UnityEngine.UI.Shadow>(true);
        foreach (var shadow in listShadow)
        {
            shadow.enabled = true;
        }
    }

    void Update()
    {
        if (!doUpdate) return;

        // Gestion des SceneChange
        if (game == null)
        {
            // Re-fetches the instance when it is lost, skipping this frame.
            game = GameController.instance;
            return;
        }

        // Attendre l'instanciation des Services
        if (game.scheduleService == null) return;

        // Hack pour affichage du nombre de  journées restant
        double nbJourEcoules = game.scheduleService.GetVirtualDaysPassed(true);
        double nbJourRestant = game.gameSettings.nbJours - nbJourEcoules;
        // Rounds up, so 2.3 days left shows as 3.
        int nbJR = Mathf.CeilToInt((float)nbJourRestant);

        text.text = "v. " + game.gameSettings.gameVersion +" [ type: " + game.gameSettings.gameType.ToString() + "] compt:" + nbJR.ToString();
    }
}
