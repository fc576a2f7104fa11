/*
 * Shows a screen listing every risk period held by the scheduler service, one menu item per period
 * with its start date, start and end times, notes, and edit and delete buttons. Init sets up the
 * layout, title, add button and separator, hides the close button, then calls DrawList. DrawList
 * removes the previously drawn items and rebuilds them from the scheduler's periods. Deleting a
 * period saves and redraws the list, adding or editing opens the risk editor screen, and going
 * back opens the progress screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Drarelin
{
	using UnityEngine.UI;

    public class UIRisksScreen : UIScreenDecorator
    {

		private SchedulerService schedulerService;

		/// <summary>
		/// Tracks the drawn items so ClearList can remove them from the factory before a redraw;
		/// without it, old rows would stay on screen.
		/// </summary>
		private List<UIRisqueMenuItem> riskMenuItems = new List<UIRisqueMenuItem>();

		public UIRisksScreen()
		{

		}

        public override void Init()
        {
            base.Init();

            screen.factory.setLayout(30);

			schedulerService = game.services.GetService<SchedulerService>();

            screen.title.text = "risk.title".Translate();

			// Add buttons
			screen.factory.createButton("risk.add").setOnClick (OnAddRisk);

			screen.factory.separator (0.5f);

			// Cache le bouton de fermeture
			transform.Find("btn_close").gameObject.SetActive(false);

			DrawList ();
        }

		private void ClearList()
		{
			foreach(UIRisqueMenuItem rmi in riskMenuItems)
			{
				screen.factory.Remove(rmi);
			}

			riskMenuItems.Clear ();
		}

		private void DrawList()
		{
			ClearList ();

			// Translations are looked up once and reused for every row.
			string startDateLabelText = "risk.edit.startDate".Translate();
			string timeLabelText1 = "risk.edit.timelabel1".Translate();
			string timeLabelText2 = "risk.edit.timelabel2".Translate();
			string dateFormat = "dateformat".Translate();
			string editBtnText = "risk.edit.btnEdit".Translate();
			string suppBtnText = "risk.edit.btnSuppr".Translate();

			foreach (RiskPeriod rp in schedulerService.riskPeriods.periods) {
				var rmi = screen.factory.createElement<UIRisqueMenuItem> ();
				rmi.label.text = rp.name.ToUpperInvariant ();

				// A period without timing data leaves the date and time texts unset; times are
				// zero-padded, so hour 9 and minute 5 show as "09 : 05".
				if (rp.period != null) {
					rmi.startDateText.text = rp.period.startDate.Value.ToString (dateFormat);
					rmi.startTimeText.text = rp.period.startHour.ToString ().PadLeft (2, '0') + " : " + rp.period.startMinute.ToString ().PadLeft (2, '0');
					rmi.endTimeText.text = rp.period.endHour.ToString ().PadLeft (2, '0') + " : " + rp.period.endMinute.ToString ().PadLeft (2, '0');
				}

				rmi.startDateLabel.text = startDateLabelText;
				rmi.startTimeLabel.text = timeLabelText1;
				rmi.endTimeLabel.text = timeLabelText2;

				rmi.edit.GetComponentInChildren<Text> ().text = editBtnText;
				rmi.delete.GetComponentInChildren<Text> ().text = suppBtnText;

				rmi.notes.text = "NOTES :\n" + rp.note;

				// Each listener captures its own row's period.
				rmi.edit.onClick.AddListener (() => {
					OnSelectRP (rp);
				});

				rmi.delete.onClick.AddListener (() => {
					OnDeleteRP (rp);
				});

				rmi.rp = rp;

				// Items flagged as opened are expanded after the current frame ends, not
				// immediately.
				if (rp.opened) {
					StartCoroutine (OpenCoroutine (rmi));
				}

				rmi.ForceLayoutRebuild ();

				riskMenuItems.Add (rmi);
			}

			LayoutRebuilder.MarkLayoutForRebuild(screen.factory.layout.GetComponent<RectTransform> ());
		}

		private IEnumerator OpenCoroutine(UIRisqueMenuItem rmi)
		{
			yield return new WaitForEndOfFrame ();

			// A Unity null check that skips items destroyed during the wait, such as by a redraw.
			if (rmi != null) {
				rmi.Open ();
			}
		}

		private void OnAddRisk(UIElementButton btn)
        {
			// Passes no period, unlike OnSelectRP, which passes the chosen one.
			game.uiManager.CreateScreen<UIRiskEditor> ((RiskPeriod) null);
        }

		private void OnSelectRP (RiskPeriod rp)
		{
			game.uiManager.CreateScreen<UIRiskEditor> (rp);
		}

		private void OnDeleteRP (RiskPeriod rp)
		{
			// The period is removed and saved before the redraw, so the rebuilt list no longer
			// shows it.
			schedulerService.RemoveRiskPeriod (rp);
			schedulerService.SaveRelatedData ();
			DrawList ();
		}

        protected override void OnBack()
        {
            game.uiManager.CreateScreen<UIProgressScreen>(null);
        }
    }
}
