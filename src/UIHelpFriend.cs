/*
 * Lets the player write a support message in reply to a friend's help call. Init requires
 * PushNotificationData as the first argument and shows the friend's pseudo, a text field and a
 * validate button. While the screen is open it listens to the message manager and suppresses
 * incoming messages for the same help call. Posting sends the text and kills the screen, while
 * back or close first ask for confirmation in a popup. OnDestroy removes both subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


using Drarelin;

public class UIHelpFriend : Drarelin.UIScreenDecorator 
{

	UIElementMultilineInput input;
	UIElementButton btn;
	private PushNotificationData pnd;
	private string friendName;

	public UIHelpFriend()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void Init()
	{
		base.Init();

		// The checks run in order, and each failing one throws ArgumentException with its own
		// message.
		if (args == null)
		{
			throw new System.ArgumentException("UIHelpFriend needs arguments.");
		}

		if (args.Length < 1)
		{
			throw new System.ArgumentException("UIHelpFriend screen is not getting the PushNotificationData argument.");
		}

		pnd = (PushNotificationData)args[0];

		if (pnd == null)
		{
			throw new System.ArgumentException("UIHelpFriend's Push Notification data is null.");
		}

		this.friendName = pnd.friendPseudo;
		
		screen.factory.setLayout(30f);
		screen.title.text = "help_mess_title".Translate();
		
		// The friend's pseudo is wrapped in its own color tag ahead of the translated label.
		screen.factory.createTitle("<color=#FFF1D4>" + this.friendName + "</color>" + "help_mess_label".Translate()).setColor(game.uiManager.blue);
		screen.factory.createLabel("help_mess_header".Translate()).SetAnchor(TextAnchor.MiddleCenter).setColor(Color.white);
		
		input = screen.factory.createTextField(null, "help_mess_yourmess".Translate());
		
		btn = screen.factory.createButton("risk.edit.btnvalider".Translate());
		btn.onClick += OnPost;

		// Paired with the unsubscribe in OnDestroy.
		game.uiManager.messageManager.OnPreMessageDisplay += PreMessageDisplay;

		// When the close button's target graphic is an Image, its sprite is overridden with
		// btn_closeReal.
		UnityEngine.UI.Image i = (Image)screen.btn_close.targetGraphic;
		if (i != null) {
			i.overrideSprite = screen.btn_closeReal;
		}
	}

	void PreMessageDisplay(UIMessageData md)
	{
		//  If this screen receives a message addressed to itself then kill it and return
		if (md.type == DrarelinMessageType.GAME &&
		    md.associatedPushData.action == PushNotificationAction.HELP_CALL_FROM_FRIEND &&
		    md.associatedPushData.helpCallId == this.pnd.helpCallId)
		{
			Debug.LogWarning("Received message while in Help Friend screen for " + this.pnd.friendPseudo + " " +  this.pnd.helpCallId + ". m = " + md);
			// Only a GAME message that is a HELP_CALL_FROM_FRIEND with this screen's helpCallId is
			// flagged killed.
			md.kill = true;
		}
	}

	void OnPost(UIElementButton b)
	{	 
		Debug.Log(input.inputField.text);

		// The raw field text is sent along with the friend's usid and the help call id. The screen
		// is killed right after, without waiting for a reply.
		game.social.SendFriendSupportMessage(this.pnd.friendUsid, this.pnd.helpCallId, input.inputField.text);
		game.uiManager.KillScreen();
	}

	override protected void OnBack()
	{
		ConfirmExit();
	}
	
	override protected void OnClose()
	{
		ConfirmExit();
	}

	void ConfirmExit()
	{

		UIPopupData p = new UIPopupData();
		p.btn1Label = "pop_quit_ok".Translate();
		p.btn2Label = "btn_cancel".Translate();
		p.title = "pop.amis.mess.cancel.title".Translate();
		p.message = "pop.amis.mess.cancel.desc".Translate();
		
		// Quitting goes through QUIT to base.OnClose, because this class's OnClose would only
		// reopen the confirmation.
		p.btn1Action = (UIPopupData pop) => { QUIT(); };
		p.btn2Action = (UIPopupData p2) => { game.uiManager.popupManager.Close(p2); };
		
		game.uiManager.popupManager.EnqueuePopup(p);
	}

	void QUIT()
	{
		base.OnClose();
	}

	public override void OnDestroy()
	{
		// Unsubscribed before the base teardown, so the handler cannot run for a destroyed screen.
		game.uiManager.messageManager.OnPreMessageDisplay -= PreMessageDisplay;

		if (btn != null)
		{
			btn.onClick -= OnPost;
		}

		base.OnDestroy();

	}
}
