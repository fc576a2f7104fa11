/*
 * Builds the progress screen from schedule and profile data. It shows a progress bar, today's
 * date, the withdrawal start date and the days without smoking. Below that it adds either the full
 * stats block, or only the victory count for DRARELIN_PARK. FixedUpdate then keeps the bar's value
 * in step with the schedule on every physics step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Drarelin {
public class UIProgressScreen : UIScreenDecorator
{
	public UIElementProgress progress;
	
	public UIProgressScreen():base()
	{
	}
	
	void FixedUpdate()
	{
		// progress is null until Init has created it, so early physics steps skip the refresh.
		if (progress != null) {
			progress.SetValue((float)game.scheduleService.GetNormalizedProgress());
		}
	}
	
	
	public override void Init()
	{
		base.Init();
		screen.factory.setLayout(30f);
		screen.title.text = "prog.title".Translate();
		
		screen.factory.createTitle("prog.inde").setAlignement (TextAnchor.MiddleLeft).setColor(game.uiManager.white);
		progress = screen.factory.createProgress((float)game.scheduleService.GetNormalizedProgress(), 0.1f, 1f);
		
		screen.factory.separatorimage();
		
		screen.factory.createTitle("prog.title.date").setAlignement (TextAnchor.MiddleLeft).setColor(game.uiManager.white);
		// The value is appended inside a rich-text color tag built from the blue hex. The date is
		// device-local now, formatted "dd/MM/yyyy".
		screen.factory.createLabel("prog.label.date".Translate()).setColor(game.uiManager.white).AppendText(" <color=" + game.uiManager.blue.ToRGBHex() + ">" + System.DateTime.Now.ToString("dd/MM/yyyy") + "</color>");
		
		screen.factory.separatorimage();
		
		string text = "prog.label.sevrage".Translate();
		// Every "$" in the translated sentence is replaced with the player's pseudo.
		text = text.Replace("$", game.playerProfileService.profileData.pseudo);
		// The stored start date is converted to local time before formatting, so it matches the
		// local "today" shown above.
		screen.factory.createLabel(text).setColor(game.uiManager.white).AppendText(" <color=" + game.uiManager.blue.ToRGBHex() + ">" + game.playerProfileService.profileData.startSevrageDate.ToLocalTime().ToString("dd/MM/yyyy") + "</color>");
		
		screen.factory.separator(0.5f);
		
		double numDaysWithoutSmoking  = game.scheduleService.GetNumDaysWithoutSmoking();
		// Days are floored, then clamped to 0..nbJours. For example, 12.7 days with nbJours 10
		// shows 10, and -0.5 floors to -1 and shows 0.
		screen.factory.createLabel("prog.label.daysnotsmoking".Translate()).setColor(game.uiManager.white).AppendText(" <color=" + game.uiManager.blue.ToRGBHex() + ">" + Mathf.Clamp((float)Mathf.FloorToInt((float)numDaysWithoutSmoking), 0, game.gameSettings.nbJours).ToString() + "</color>");
		
		screen.factory.separatorimage();
		

		// Only DRARELIN_PARK gets the reduced layout.
		if(game.gameSettings.gameType != GameType.DRARELIN_PARK)
		{
			Setup_Drarelin();
			
		}else{
			Setup_DrarelinPark();
		}
	}
	

	//*****************************************
	//********** CHANGES FOR DRARELINPARK
	//********************************************

	void Setup_Drarelin()
	{
		screen.factory.createLabelIcon("prog.labelicon.eco", "prog_picto_pieces").setColor(game.uiManager.white);
		// Economy is shown with two decimals in the current culture, followed by the translated
		// currency symbol; 12.5 becomes "12.50" plus the symbol.
		screen.factory.createTitle(((float)game.scheduleService.GetEconomy()).ToString("F2") + "symbol_currency".Translate()).setAlignement( TextAnchor.MiddleLeft).setPaddingLeft(.15f).setColor(game.uiManager.blue);
		
		screen.factory.createLabelIcon("prog.labelicon.cig", "prog_picto_clope").setColor(game.uiManager.white);
		// Cigarettes not smoked are real days passed times cigarettes per day, floored. For
		// example, 3.5 days at 20 a day gives 70.
		screen.factory.createTitle(Mathf.FloorToInt((float)(game.scheduleService.GetRealDaysPassed(true) * game.playerProfileService.profileData.cigPerDay)).ToString()).setAlignement(TextAnchor.MiddleLeft).setPaddingLeft(.15f).setColor(game.uiManager.blue);
		
		screen.factory.createLabelIcon("prog.labelicon.victoires", "profil_victoire_picto").setColor(game.uiManager.white);
		screen.factory.createTitle(game.playerProfileService.profileData.cravingSuccessCounter.ToString()).setAlignement(TextAnchor.MiddleLeft).setPaddingLeft(.15f).setColor(game.uiManager.blue);
		
		screen.factory.separatorimage();
		
		// Only the full layout has the risks button; its click opens UIRisksScreen through
		// OnRisques.
		screen.factory.createButton("risk.button").setOnClick(OnRisques, "risks");
	}




	void Setup_DrarelinPark()
	{
		screen.factory.createLabelIcon("prog.labelicon.victoires", "profil_victoire_picto").setColor(game.uiManager.white);
		screen.factory.createTitle(game.playerProfileService.profileData.cravingSuccessCounter.ToString()).setAlignement(TextAnchor.MiddleLeft).setPaddingLeft(.15f).setColor(game.uiManager.blue);
		
	}

	void OnRisques(UIElementButton btn)
	{
		game.uiManager.CreateScreen<UIRisksScreen>();
	}

	/// <summary>
	/// Triggers the progress button's first-click tutorial step, then closes.
	/// </summary>
	protected override void OnClose()
	{
		game.tutorial.TriggerTutorial(TutoElementType.PROGRESS_BUTTON_FIRST_CLICK);
		base.OnClose();
	}
}
}
