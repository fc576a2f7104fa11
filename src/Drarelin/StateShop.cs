/*
 * Shop state: it locks the camera, saves its view and tweens to the shop map view, then plays the
 * shop tutorial, whose callback opens a full-screen transparent shop popup. A purchase marks the
 * save dirty, sends an analytics event, and animates the camera to each matching stock item. That
 * animation hides popups, tweens to the item, pops it, waits, tweens back to the shop close-up,
 * then redraws the shop and shows the popups again. ExitShop closes the popup, switches to
 * StateNavigate and tweens back to orbit.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using System.Collections;

namespace Drarelin
{
	public class StateShop : GameState
	{
		UIPopupData shopPopupData;

		public StateShop() : base()
		{

		}

		public override void Initialize()
		{
			base.Initialize();

			MapView boutiqueMapView = MapView.GetByName("Boutique");
			game.cameraControl.currentState = CameraControllerState.LOCKED;
			game.cameraControl.SaveCurrentPOV();
			game.cameraControl.StartCameraTweenToPOV( boutiqueMapView.cameraPOV, PlayTutoShop);
		}

		private void PlayTutoShop()
		{
            game.tutorial.TriggerTutorial(TutoElementType.ACT_PLAY_BUTTON, OnCamTweenComplete, (int)ActivityName.Boutique);
		}

		private void OnCamTweenComplete()
		{
            shopPopupData = new UIPopupData();
            // Its popRef is later used to find the UIShop to redraw after an animation.
            shopPopupData.customAsset = "ShopPop";
            shopPopupData.forceFullScreen = true;
            shopPopupData.transparentBackground = true;
            game.uiManager.popupManager.EnqueuePopup(shopPopupData);

        }

        public void OnBoughtShopItem(ShopItemDescription itemDesc)
		{
			game.SetSaveDirty(false);
            AnalyticsManager.SendEvent("Shop", "BuyItem", itemDesc.name.ToString() , -1);

			// animate zoom to last bought item!
			foreach( ShopStockItem ssi in ShopStock.instance.stock)
			{
				if ( ssi.staticData == itemDesc )
				{
					AnimateTo(ssi);
				}
			}

		}

		/// <summary>
		/// Only one camera animation runs at a time. Starting another stops the current one, so
		/// when several stock items match a purchase, the last match is the one that plays.
		/// </summary>
		IEnumerator cine = null;
		public void AnimateTo( ShopStockItem ssi)
		{
			if ( cine != null )
				StopCoroutine(cine);

			StartCoroutine( cine = AnimateCameraToShopObject(ssi, ssi.refObject ));
		}


		/// <summary>
		/// Builds a perspective view with field of view 12 at the midpoint of the camera's min and
		/// max distance, tilted 45 degrees. It faces the item's bearing from the orbit center and
		/// targets the item. For example, an item straight along +x gives atan2(1, 0) = 90 degrees,
		/// so the yaw is -90.
		/// </summary>
		private CameraPOV CreateSSIPov( ShopStockItem ssi )
		{
			CameraPOV cp = new CameraPOV ();

			cp.fieldOfView = 12;
			cp.orthographic = false;

			Transform orbitCenter =  game.cameraControl.orbitCenter;
			Vector3 v3 = ssi.refObject.gameObject.transform.position - orbitCenter.position;

			float dist = (game.cameraControl.maxDistance + game.cameraControl.minDistance) / 2f;
			float tiltAngle = 45;
			float rotationAngle = -(Mathf.Atan2(v3.x, v3.z) * Mathf.Rad2Deg);

			Quaternion rot = Quaternion.AngleAxis(tiltAngle, Vector3.right) * Quaternion.AngleAxis (rotationAngle, Vector3.up);
			Quaternion invRot = Quaternion.Inverse(rot);
			Vector3 targetPos = invRot * (Vector3.forward * dist);

			Vector3 cameraLookPosition = orbitCenter.transform.position + targetPos;

			cp.position = cameraLookPosition;
			cp.target	=  ssi.refObject.gameObject.transform.position;

			return cp;
		}


		IEnumerator AnimateCameraToShopObject(ShopStockItem ssi, ShopItemWorldObject siwo)
		{
			game.uiManager.popupManager.HidePopups();

			// should be cached
			CameraPOV startPOV = game.povs.GetByActivity(ActivityName.Boutique).closeup.cameraPOV;


			// ideal pov
			CameraPOV targetPOV = null;

			// An item's own map-view POV is preferred; otherwise a POV is computed from its
			// position.
			if ( ssi.refObject != null && ssi.refObject.associatedMapView != null )
			{
				targetPOV = ssi.refObject.associatedMapView.cameraPOV;
			}
			else
			{
				targetPOV = CreateSSIPov( ssi );
			}

			bool onTweenComplete = false;

			// TWEEN TO
			game.cameraControl.StartCameraTweenToPOV( targetPOV, delegate() { onTweenComplete = true; }, 2f );

			while( !onTweenComplete )
			{
				yield return null;
			}
			// Reset so the same flag can track the return tween.
			onTweenComplete = false;

			ssi.refObject.MakeItPop();
				
			// wait a little for pop
			yield return new WaitForSeconds( 2.5f );

			// TWEEN BACK
			game.cameraControl.StartCameraTweenToPOV( startPOV, delegate() { onTweenComplete = true; }, 2f );

			while( !onTweenComplete )
			{
				yield return null;
			}

            // The shop UI is redrawn from the popup's instance before the popups are shown again.
            UIShop sp = shopPopupData.popRef.GetComponentInChildren<UIShop>();

            Debug.Log(shopPopupData.popRef + " " + sp);
            sp.Redraw();

            game.uiManager.popupManager.ShowPopups();

			yield break;
		}

		public void ExitShop()
		{
            if (shopPopupData != null)
            {
                game.uiManager.popupManager.Close(shopPopupData, false);
            }

            game.SwitchToState<StateNavigate>();
			game.cameraControl.TweenBackToOrbit();
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}
}
