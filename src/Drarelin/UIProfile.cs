/*
 * Builds the profile screen. Init fills the body's stat texts from the schedule, profile and coin
 * services and tints the cat head patch. It then asks the social service for the friend list, and
 * FriendsRequest writes the friend count once the reply arrives. LateUpdate calls HorizontalLayout
 * at the first late update after the screen exists. The isLayoutSet flag stops every later frame
 * from moving the texts again. Positions are derived from the texts' rect widths as they stand at
 * that moment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Newtonsoft.Json;

namespace Drarelin {
public class UIProfile : UIScreenDecorator
{
	private UIProfileBody profileBody;

	public UIProfile():base()
	{

	}

	private CoinService coinService;

	public override void Init()
	{

		base.Init();

		// coinService must be fetched here, before the coin text below reads COINS from it.
		coinService = game.services.GetService<CoinService>();

		screen.title.text = "profile.title".Translate();
		
		screen.factory.separator(0.5f);
		
		profileBody = screen.factory.createBody<UIProfileBody>();
		// Left blank until FriendsRequest runs, because the friend count comes back
		// asynchronously.
		profileBody.friendsCountText.text = string.Empty;
		
		profileBody.craquageCountText.text = game.scheduleService.craquages.days.Count.ToString();
		profileBody.victoryCountText.text = game.playerProfileService.profileData.cravingSuccessCounter.ToString() ;
		// Sums the scheduler's valid success events and the game's valid successes; for example, 3
		// and 2 display "5".
		profileBody.successCountText.text = (game.scheduleService.scheduler.validSuccessEvents.Count + game.gameSuccess.validSuccesses.Count).ToString();
		profileBody.profileName.text = game.playerProfileService.profileData.pseudo;

		profileBody.coinText.text = NumberFormat.formatBigNumber(coinService.COINS);
		SetCatHeadColor();
		
		// FriendsRequest is passed as the callback, so the friend count is filled in later.
		game.social.GetFriends(FriendsRequest);
	}

	void FriendsRequest(WWWResponseType responseType, WWW www)
	{
		// i stays 0 on a transport error or a social error body, so the friend text then shows "0"
		// instead of staying empty.
		GetFriendsResponseValid valid = null;
		int i = 0;
		switch (responseType) {
		case WWWResponseType.SUCCESS:
			// A SUCCESS transport result can still carry a social error payload.
			// TestResponseSuccess decides which JSON shape gets deserialized.
			if (SocialResponse.TestResponseSuccess(www.text)) {
				valid = JsonConvert.DeserializeObject<GetFriendsResponseValid>(www.text);
			} else {
				SocialResponseError err = JsonConvert.DeserializeObject<SocialResponseError>(www.text);
				Debug.LogError("ERROR : " + err.data.errorCode + " " + err.data.errorMessage);
			}
			if (valid!=null && valid.data != null) {
				// Counts only the confirmed entries; three confirmed friends give "3".
				foreach (GetFriendsResponseData f in valid.data.confirmed) {
					i++;
				}
			}	
			
			break;
			
		case WWWResponseType.ERROR:
			Debug.Log("ERROR GETTING FRIENDS");
			break;
		}
		// Runs for every response type, so the text is always replaced once the callback fires.
		profileBody.friendsCountText.text = i.ToString ();
	}

	/// <summary>
	/// Set only by HorizontalLayout, which makes the layout a one-time step.
	/// </summary>
	private bool isLayoutSet;

	//**************
	//* UNITY LATEUPDATE
	//************************************************************
	//*
	private void LateUpdate()
	{
		if (isLayoutSet)
			return;
		HorizontalLayout();
	}

	//**************
	//* HORIZONTAL LAYOUT METHOD
	//************************************************************
	//* places each stat text next to its icon and each count next to its text, once
	private void HorizontalLayout()
	{		
		float widthV = profileBody.victoryText.GetComponent<RectTransform>().rect.width;
		float widthC = profileBody.craquageText.GetComponent<RectTransform>().rect.width;
		float widthS = profileBody.successText.GetComponent<RectTransform>().rect.width;
		float widthF = profileBody.friendsText.GetComponent<RectTransform>().rect.width;

		// Each label is placed hSpacing to the right of its icon in world space. This must happen
		// before the count lines below, which read the label's new local position.
		profileBody.victoryText.transform.position = profileBody.victoryIcon.transform.position + new Vector3(profileBody.hSpacing, 0,0);
		profileBody.craquageText.transform.position = profileBody.craquageIcon.transform.position + new Vector3(profileBody.hSpacing, 0,0);
		profileBody.successText.transform.position = profileBody.successIcon.transform.position + new Vector3(profileBody.hSpacing, 0,0);
		profileBody.friendsText.transform.position = profileBody.friendsIcon.transform.position + new Vector3(profileBody.hSpacing, 0,0);
		
		// Counts are offset in local space by the label width plus hSpacing. A label 120 wide with
		// hSpacing 10 puts its count at the label's local x + 130.
		profileBody.victoryCountText.transform.localPosition = profileBody.victoryText.transform.localPosition + new Vector3(widthV+profileBody.hSpacing, 0,0);
		profileBody.craquageCountText.transform.localPosition = profileBody.craquageText.transform.localPosition + new Vector3(widthC+profileBody.hSpacing, 0,0);
		profileBody.successCountText.transform.localPosition = profileBody.successText.transform.localPosition + new Vector3(widthS+profileBody.hSpacing, 0,0);
		profileBody.friendsCountText.transform.localPosition = profileBody.friendsText.transform.localPosition + new Vector3(widthF+profileBody.hSpacing, 0,0);
		
		isLayoutSet = true;
	}

	private void SetCatHeadColor()
	{
		// Found by name in the loaded scene. The next lines need an object named catHeadPatch with
		// an Image component.
		GameObject catHeadPatch = GameObject.Find("catHeadPatch");
		float coloH = game.playerProfileService.profileData.drarelinHue;
		float coloS = DrarelinController.instance.drarelinMaterial.GetFloat("_sat");
		// Hue comes from the profile and saturation from the character material's "_sat" float.
		// Brightness is fixed at 1, so the patch shares the character's hue and saturation.
		catHeadPatch.GetComponent<Image> ().color = Color.HSVToRGB (coloH , coloS, 1);

	}



	#region api
	/// <summary>
	/// Triggers the profile button's first-click tutorial step, then closes.
	/// </summary>
	override protected void OnClose()
	{
		// The tutorial step is triggered before the base class closes the screen.
		game.tutorial.TriggerTutorial(TutoElementType.PROFILE_BUTTON_FIRST_CLICK);
		base.OnClose();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	#endregion

}
}
