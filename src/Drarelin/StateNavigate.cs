/*
 * Free-roam island state. It shows the remaining-day counter, enables camera movement and audio,
 * and routes EasyTouch taps to item customisation, the shop, the scenario bubble, an unavailable
 * popup, or a zoom into an activity region. On the first entry in a run, it waits for the
 * scheduler, records the launch day and evaluates launch events through the game data manager's
 * threaded evaluation. Destroy mutes audio, hides the bubble and drops the scheduler and tap
 * subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;

namespace Drarelin
{
    public class StateNavigate : GameState
    {
		/// <summary>
		/// Static, so it survives across state instances; launch events run only on the first entry
		/// in a run.
		/// </summary>
		public static bool	ranOnce = false;
		protected POVCollection		mapPOVs;
		POVCollectionItem		selectedPOV;

		public StateNavigate() : base()
		{
		}

		public override void Initialize()
		{
			base.Initialize();

			// Shows days remaining: for example, 30 configured days with 12.5 virtual days passed
			// shows 17.5.
			Island.instance.counter.SetNumber((float)game.gameSettings.nbJours - (float)game.scheduleService.GetVirtualDaysPassed(true), true);

			game.cameraControl.currentState = CameraControllerState.MOVE;

			game.audioManager.PlaySound ( SoundName.MUSIQUE_PRINCIPALE , SoundPlayType.UNDEFINED );

			DrarelinController.instance.audioSource.mute = false;
			AudioManager.Instance.SetEnvMute(false);

			mapPOVs = game.povs;

			// this is first load
			if ( !ranOnce )
			{


				// If the scheduler is not loaded yet, the handler waits for its load event;
				// Destroy removes that listener too.
				if ( game.scheduleService.isLoaded )
				{
					OnSchedulerLoaded();
				}
				else
				{
					Debug.LogWarning("[StateNavigate] Listening for SchedulerLoaded.");
					game.scheduleService.OnSchedulerLoaded.AddEventListener( OnSchedulerLoaded);
				}

				ranOnce = true;
			}

			ScenarioBubble.instance.SetEnabled(true);

			EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
		}

		private void OnSchedulerLoaded()
		{
			// Removes itself so it runs once, then records the launch's virtual day count, which
			// StateHome compares on a later start.
			game.scheduleService.OnSchedulerLoaded.RemoveEventListener(OnSchedulerLoaded);

			game.playerProfileService.SetLaunchVirtualDaysPassed();
			game.SetSaveDirty(false);
			game.DispatchPreSuccessPopups();

			LaunchStartEvents();

		}

		private void LaunchStartEvents()
		{

            // Unused assets are unloaded before launch events are evaluated.
            Resources.UnloadUnusedAssets();

			Debug.LogWarning("[StateNavigate] LaunchStartEvents");
			SchedulerService schedulerService = game.services.GetService<SchedulerService>( true );

			List<PopupEventData> startEvents = schedulerService.scheduler.GetLaunchEvents();

			// run these in a thread
			game.gameDataManager.ThreadedGameDataEval(startEvents, delegate(){

				// win in this thread
				schedulerService.scheduler.EvaluateEvents(true);

				// push these to thread queue
				game.uiManager.popupManager.EnqueueAction(delegate() {
					// The dirty mark runs through the popup manager's action queue rather than
					// directly in the evaluation callback.
					game.SetSaveDirty(false);
				});
			});
		}

        void EasyTouch_On_SimpleTap(Gesture gesture)
        {
			// Taps are ignored while manual camera control is off, during a camera tween, or over
			// GUI or UI elements.
			if ( !game.cameraControl.manualControlEnabled )
			{
				return;
			}

			if ( game.cameraControl.isTweening )
			{
				return;
			}

			// detect UI clicks
			if ( gesture.isOverGui  )
			{
				return;
			}

			if ( gesture.IsOverUIElement() )
			{
				return;
			}

            CameraController cc = game.cameraControl;

            // The ray only tests the activity hit-box layers; Key says whether anything was hit.
            KeyValuePair<bool, RaycastHit> rd = cc.CastScreenRay(gesture.position, game.cameraControl.activityHitBoxesMask);
                
            if (rd.Key)
            {              
                RaycastHit rh = rd.Value;
                Collider coll = rh.collider;

				ShopItemWorldObject so =
					coll.gameObject.GetComponent<ShopItemWorldObject>();

				// Besides the null check, Unity's bool conversion also rejects a destroyed
				// component.
				if ( so != null && so )
				{
					ShopStock ss = ShopStock.instance;
					ShopStockItem ssi = ss.GetShopStockItemFromObject(so);

					game.SwitchToState<StateCustomizeObject>(so, ssi);
				}
				else if(coll.gameObject.name == "Boutique")
				{

					Debug.LogWarning("[Boutique] click");
					game.SwitchToState<StateShop>();
				}
				else if(coll.gameObject.GetComponent<ScenarioBubble>() != null )
				{
					game.scenario.OnScenarioBubbleClick();
				}
				else if(coll.GetComponent<PlaceholderActivity>() != null)
				{
					QueueActivityUnavailablePopup();
				}
				else
				{		
					// A tap on the region already pending is ignored. A region is selected only if
					// an ActivityManager is registered under the POV name and has an activity
					// object; both availability cases then zoom in.
					POVCollectionItem povItem = game.povs.GetByCollider(coll);

                    if (povItem != null && povItem != selectedPOV)
                    {
                       // do not show lock before, thats not a nice feeling
                        ActivityManager am;
                        ActivityManager.activityManagerList.TryGetValue(povItem.name, out am);

                        if (am != null)
                        {
                            BaseActivityObject activityObject = am.activityObject;
                            if (activityObject == null)
                            {
                            }
                            else
                            {
                                if (activityObject.isAvailable)
                                {
                                    selectedPOV = povItem;
                                    RegionSelected();
                                }
                                else if (!activityObject.isAvailable)
                                {
                                  selectedPOV = povItem;
                                  RegionSelected();
                                }
                            }
                        }
					}
				}
			}
        }

		private void QueueActivityUnavailablePopup()
		{
			// The popup uses a custom asset and closes on a click outside it.
			UIPopupData pd = new UIPopupData();
			pd.canKillOnMouseClickOut = true;
			pd.customAsset = "PopupActivityUnavailable";
			game.uiManager.popupManager.EnqueuePopup( pd );
		}

		void RegionSelected()
        {
            TweenToRegion(selectedPOV);
        }

        void TweenToRegion(POVCollectionItem povItem)
        {
            // The current view is saved before tweening, and StateActivityWide starts when the
            // tween completes.
            game.cameraControl.SaveCurrentPOV(); // save current island
            game.cameraControl.StartCameraTweenToPOV(povItem.wide.cameraPOV, ZoomedToRegion);
        }

        void ZoomedToRegion()
        {
            game.SwitchToState<StateActivityWide>(selectedPOV);
            // Clearing the selection lets the same region be chosen again later.
            selectedPOV = null;
        }
			

        // -------------------
        public override void Destroy()
        {
			// Guarded because the controller instance can be null here; the environment audio and
			// the bubble are turned off regardless.
			if ( DrarelinController.instance != null )
				DrarelinController.instance.audioSource.mute = true;

			AudioManager.Instance.SetEnvMute(true);

			ScenarioBubble.instance.SetEnabled(false);

			game.scheduleService.OnSchedulerLoaded.RemoveEventListener(OnSchedulerLoaded);

			EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;

			base.Destroy();
        }
    }


}
