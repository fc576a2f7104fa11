/*
 * Ends the game: Initialize clears menus, popups and messages and shows the game-end popup; its
 * callback triggers the end scenario, whose completion instantiates the end cinematic prefab from
 * Resources at the world origin with no parent.
 */
using UnityEngine;
namespace Drarelin
{
    public class StateEnd : GameState
    {
        public StateEnd()
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // bye bye menus
            game.uiManager.ExitMenu();

            // let's close all the other shits
            game.uiManager.popupManager.CloseAll(false);
            game.uiManager.messageManager.ClearAll();

            game.specialPopups.TriggerGameEndPopup((UIPopupData pd) =>
            {
                Debug.Log("END.");
                LastScenario();
            });
        }

        void LastScenario()
        {
            game.scenario.TriggerEndScenario(DefiniteEnd);
        }

        void DefiniteEnd()
        {
            var prefab = Resources.Load<GameObject>(@"Cinematique/EndCinematicContainer");
            var go = Object.Instantiate(prefab, null, false);
            go.transform.position = Vector3.zero;
        }

        public override void Destroy()
        {
            // Turns the UI manager's object back on and closes any popups left open.
            game.uiManager.gameObject.SetActive(true);
            game.uiManager.popupManager.CloseAll(false);
        }
    }
}
