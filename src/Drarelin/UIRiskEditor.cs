/*
 * Edits one risk period. Init builds the form on a working copy, tempPeriod, so changes reach
 * editedPeriod only when the validate button is pressed. A null first argument starts a new period
 * with a translated default title, which validation then adds to the schedule service; otherwise
 * the period passed in is overwritten in place. Times are set through a time picker popup and the
 * start date through a date picker, each covering the screen with the overlay while it is open.
 * Validation and Back both reset the schedule's RDV periods and rebuild the risks screen, but only
 * validation copies and saves the edits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	public class UIRiskEditor : UIScreenDecorator {

		public RiskPeriod tempPeriod;
		public RiskPeriod editedPeriod;
		
		GameObject datePickerPrefab;
		GameObject timePickerPrefab;

		UIElementLabeledInput titleInput;
		UIElementDate dateInput;
		UITimeLabeledDisplay time1;
		UITimeLabeledDisplay time2;
		UIElementToggle toggle;
		UIElementMultilineInput notes;
		
		bool isEditingNewPeriod;

		public override void Init() {
			base.Init();
			screen.factory.setLayout(30);

			this.datePickerPrefab = Resources.Load<GameObject>("ui/popup/DatePicker");
			this.timePickerPrefab = Resources.Load<GameObject>("ui/popup/TimePicker");
			
			if (args[0] == null) {
				this.isEditingNewPeriod = true;
				this.editedPeriod = new RiskPeriod();
				this.editedPeriod.name = "risk.defaultTitle".Translate();
			}
			else
				this.editedPeriod = (RiskPeriod)args[0];


			// Working copy: Back leaves editedPeriod untouched, because only OnValid writes to it.
			this.tempPeriod = new RiskPeriod();
			this.tempPeriod.CopyFrom(this.editedPeriod);

			this.screen.title.text = "risk.edit.title".Translate();

			// Desc
			this.titleInput = screen.factory.createInput("risk.edit.title.input", tempPeriod.name);
			titleInput.prefill();
			if(game.services.GetService<LangService>().currentLanguageId == 4) titleInput.label.fontSize = 50;
			screen.factory.separatorimage();
			// A period with no times gets today, from the current time to the next hour: at 14:20
			// it starts at 14:20 with end hour 15.
			if (this.tempPeriod.period == null) {
				this.tempPeriod.period = new DayPeriod(DateTime.Now, DateTime.Now.Hour, DateTime.Now.Hour + 1);
				this.tempPeriod.period.startMinute = DateTime.Now.Minute;
			}
			// Debut
			DateTime now = DateTime.Now;
			// Dates before now cannot be picked as the start date.
			this.dateInput = screen.factory.createInputDate("risk.edit.startDate", this.tempPeriod.period.startDate).SetOnButtonClick(PickDate).SetMinimumDate(now).prefill();
			this.time1 = screen.factory.createLabeledTimeDisplay("risk.edit.timelabel1").SetTime(this.tempPeriod.period.startHour, this.tempPeriod.period.startMinute)
				.SetOnClick(this.OnTimeEdit);
			this.time2 = screen.factory.createLabeledTimeDisplay("risk.edit.timelabel2").SetTime(this.tempPeriod.period.endHour, this.tempPeriod.period.endMinute)
				.SetOnClick(this.OnTimeEdit);
			this.toggle = screen.factory.createToggle("risk.edit.repeat", this.tempPeriod.period.everyday);

			screen.factory.separatorimage();
			
			this.notes = screen.factory.createTextField("risk.edit.notes", this.tempPeriod.note);
			notes.prefill();
			
			screen.factory.separatorimage();
			screen.factory.createButton("risk.edit.btnvalider").setOnClick(OnValid);

			// With the close button hidden, the screen is left through Back or validation.
			transform.Find("btn_close").gameObject.SetActive(false);
		}

		TimePickerPopup tp;
		UITimeLabeledDisplay selectedTimeDisplay;

		/// <summary>
		/// Remembers which display opened the picker, so OnTimeEditValidate knows whether a start
		/// or an end time came back.
		/// </summary>
		void OnTimeEdit(UITimeLabeledDisplay display) {
			this.screen.overlay.gameObject.SetActive(true);
			
			GameObject go = Instantiate(timePickerPrefab);
			tp = go.GetComponent<TimePickerPopup>();
			tp.SetTime(display.GetHour(), display.GetMinute());
			tp.SetOnOk(OnTimeEditValidate);
			tp.SetOnCancel(OnTimeEditCancel);
			this.selectedTimeDisplay = display;
			
			RectTransform dprt = tp.GetComponent<RectTransform>();
			dprt.SetParent(this.transform, false);
			dprt.SetAsLastSibling();
		}

		private void OnTimeEditValidate(int h, int m) {
			if (this.selectedTimeDisplay == this.time1) {
				this.tempPeriod.period.startHour = h;
				this.tempPeriod.period.startMinute = m;
				
				// When the end is not after the new start, the end is moved to start + 5 minutes,
				// into the next hour when the start minute is 55 or more.
				if (tempPeriod.period.endHour <= tempPeriod.period.startHour)
				{
					Debug.Log("END HOUR <= START HOUR");
					// Example: a start set to 10:57 with an end of 10:30 gives (57 + 5) / 60 = 1
					// extra hour and (57 + 5) % 60 = 2, so the end becomes 11:02. An end of 10:40
					// after a start of 10:10 is kept.
					if (tempPeriod.period.endHour < tempPeriod.period.startHour || tempPeriod.period.startMinute >= tempPeriod.period.endMinute)
					{
						tempPeriod.period.endHour = tempPeriod.period.startHour + (tempPeriod.period.startMinute + 5) / 60;
						tempPeriod.period.endMinute = (tempPeriod.period.startMinute + 5) % 60;
						Debug.Log("END MIN <= START MIN");
						time2.SetTime(tempPeriod.period.endHour, tempPeriod.period.endMinute);
					}
				}
			}
			else if (this.selectedTimeDisplay == this.time2) {
				// An end time is stored as picked, with no check against the start.
				this.tempPeriod.period.endHour = h;
				this.tempPeriod.period.endMinute = m;
			}
			this.selectedTimeDisplay.SetTime(h, m);
			this.KillTimeEditPopup();
		}

		private void OnTimeEditCancel(bool b) {
			this.KillTimeEditPopup();
		}

		/// <summary>
		/// Clearing tp makes the next time edit open a fresh picker.
		/// </summary>
		private void KillTimeEditPopup() {
			this.screen.overlay.gameObject.SetActive(false);
			if (tp != null) {
				GameObject.Destroy(tp.gameObject);
				this.tp = null;
			}
		}
		
		DatePickerPopup dp;
		public void PickDate(UIElementDate d) {
			this.screen.overlay.gameObject.SetActive(true);
			
			GameObject go = Instantiate(datePickerPrefab);
			dp = go.GetComponent<DatePickerPopup>();
			RectTransform dprt = dp.GetComponent<RectTransform>();
			
			dp.label = d.name;
			dp.dateElement = d;
			dp.onValidate = OnDatePicked;
			dp.onCancel = OnDateCancel;
			dp.setMinimumDate(DateTime.Now);
			dp.SetDate(d.GetDate().Value);
			
			dprt.SetParent(this.transform, false);
			dprt.SetAsLastSibling();
		}
		
		private void OnDatePicked(UIElementDate el, DateTime d)
		{
			el.SetDate(d);
			
			this.KillDatePopup();
		}
		
		private void OnDateCancel(bool b)
		{
			this.KillDatePopup();
		}

		private void KillDatePopup()
		{
			if (dp != null)
			{
				dp.onValidate = null;
				dp.onCancel = null;
				GameObject.DestroyImmediate(dp.gameObject);
			}

			this.screen.overlay.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// The times are already in tempPeriod from the picker callbacks. This copies the text
		/// fields and the repeat toggle, and copies the start date only when the date element's Key
		/// flag is true; otherwise the previous date is kept.
		/// </summary>
		private void ApplyInputToTempPeriod() {
			this.tempPeriod.name = titleInput.inputField.text;
			this.tempPeriod.note = notes.inputField.text;
			this.tempPeriod.period.everyday = toggle.toggle.isOn;
			
			var d = dateInput.GetDate();
			if (d.Key)
				this.tempPeriod.period.startDate = d.Value;
		}

		/// <summary>
		/// Only a new period is added to the schedule service; an existing one is updated by
		/// copying into the object passed in args[0].
		/// </summary>
		void OnValid(UIElementButton btn) {

			this.ApplyInputToTempPeriod();
			
			this.editedPeriod.CopyFrom(this.tempPeriod);
			
			if (isEditingNewPeriod)
				game.scheduleService.AddRiskPeriod(this.editedPeriod);
			
			game.scheduleService.ResetRDVPeriods();
			game.scheduleService.SaveRelatedData();
			
			game.uiManager.CreateScreen<UIRisksScreen>(null);
		}

		/// <summary>
		/// Discards the working copy, since nothing is copied into editedPeriod.
		/// </summary>
		protected override void OnBack() {
			game.scheduleService.ResetRDVPeriods();
			game.uiManager.CreateScreen<UIRisksScreen>(null);
		}

		protected override void OnClose() {
			game.uiManager.KillScreen();
		}
	}
}
