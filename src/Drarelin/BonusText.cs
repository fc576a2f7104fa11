using System;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// A praise text that pops in an activity (ActivityUI picks one by progress from
	/// GameController.bonusTexts): its translation key, colour and sound.
	/// </summary>
	[Serializable]
	public class BonusText
	{
		public string text;
		public Color textColor = Color.white;
		public SFXSoundName soundName = SFXSoundName.NONE;

		public BonusText() { }

		public BonusText(string text, Color textColor, SFXSoundName soundName = SFXSoundName.NONE)
		{
			this.text = text;
			this.textColor = textColor;
			this.soundName = soundName;
		}
	}
}
