/*
 * Runs a started activity for the POV given in args[0]. Initialize finds the ActivityManager
 * registered under the POV name, starts its background sound and behaviour, records the activity
 * in the player profile and saves, then listens for the behaviour's exit. When the behaviour
 * exits, FullExitActivity stops it, clears the profile record and returns the camera to orbit in
 * StateNavigate. Destroy re-enables the POV box that Initialize turned off.
 */
using UnityEngine;

namespace Drarelin
{
    public class StateActivity : GameState
    {
        protected POVCollectionItem pov;
        private ActivityManager activityManager;
        public SoundInstance bgmSoundInstance;
        protected ActivityBehaviour activity;

        public StateActivity()
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            // args[0] must be the POV and args[1] is an optional bool. StateActivityWide passes
            // only the POV, so when entered from there backWall is false and the camera stays
            // where its tween ended.
            pov = (POVCollectionItem) args[0];
            var backWall = (args.Length > 1) ? (bool)args[1] : false;
            game.cameraControl.currentState = CameraControllerState.LOCKED;

            // Only with backWall is the camera snapped straight to the close-up POV, with no
            // tween.
            if (backWall)
                pov.closeup.cameraPOV.ToCamera(game.cameraControl.cam);

            ActivityManager.activityManagerList
                .TryGetValue(pov.name, out activityManager);

            var sounds = game.audioManager;
            // Without a manager under the POV name, Initialize returns early: activity stays null,
            // OnExit is never hooked and the POV box stays enabled.
            if (activityManager != null)
            {
                if (activityManager.bgmSoundName != SoundName.NONE)
                    bgmSoundInstance =
                        sounds.PlaySound(activityManager.bgmSoundName, SoundPlayType.UNDEFINED);
                activity = activityManager.StartBehaviour();
            }
            else
            {
                Debug.LogError("StateActivity couldn't find the activity manager for "+pov.name);
                Debug.LogError("Failing.");
                return;
            }
            // These profile fields mark the run as being inside this activity; KillActivity resets
            // them to false and Unknown.
            game.playerProfileService.profileData.lastRunWasInActivity = true;
            game.playerProfileService.profileData.lastRunActivity = activityManager.activityName;
            game.playerProfileService.SaveSavedData();


            activity.OnExit += OnActivityExit;
            pov.box.enabled = false;


            game.analytics.QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.ActivityStart,
                                       activityManager.activityName.ToString());

        }

        void OnActivityExit()
        {
            FullExitActivity();
        }

        public void KillActivity()
        {
            game.playerProfileService.profileData.lastRunWasInActivity = false;
            game.playerProfileService.profileData.lastRunActivity = ActivityName.Unknown;
            activityManager.StopBehaviour();
        }

        public void FullExitActivity()
        {
            // KillActivity runs first, so the profile flags are cleared and the behaviour stopped
            // before the state changes.
            KillActivity();

            if (activity != null)
            {
                // we must not switch to idle, but to navigate.
                game.cameraControl.TweenBackToOrbit();
                game.SwitchToState<StateNavigate>();
            }
        }

        public override void Destroy()
        {
            if (pov.box != null)
            {
                pov.box.enabled = true;
            }
            base.Destroy();
        }
    }
}
