/*
 * Walks the user through a list of questions one at a time, each shown as a group of toggles. The
 * question list and answer counts depend on the game type. OnNext advances the index and rebuilds
 * the toggle group, keeping the separator and OK button at the bottom. After the last question it
 * fires OnDone. Back and close both fire OnExit after the base handling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Drarelin;

namespace Drarelin {
	/// <summary>
	/// Pairs a question title key with the number of answers that question offers.
	/// </summary>
	class QA
	{
		public string title;
		public int ans;
		
		public QA(string t,int a)
		{
			title = t;
			ans = a;
		}
	}
	
	public class UIQestionsCraquage : UIScreenDecorator
	{
		
		QA [] qas;
		public int QAIndex;
		
		public UIElementTitle title;
		public UIElementBase lastseperator;
		
		public UIElementButton next;
		
		public UIElementToggleMultiple multiple;
		
		public Action OnDone;
		public Action OnExit;
		
		public UIQestionsCraquage():base()
		{
			
			
		}
		
		override public void Init()
		{
			base.Init();
			
			// Game types other than these three leave qas unset.
			if (game.gameSettings.gameType == GameType.DRARELIN || game.gameSettings.gameType == GameType.DRARELIN_B2B) {
				SETUP_DRARELIN ();
			} else if (game.gameSettings.gameType == GameType.DRARELIN_PARK) {
				SETUP_PARK();
			}
			
			screen.factory.setLayout(30f);
			screen.title.text = "craquage.q.title".Translate();
			
			title = screen.factory.createTitle("craquage.q1.title");
			screen.factory.separator(0.5f);
			
			CreateQAList();
			
			
			lastseperator = screen.factory.separator (1);
			
			next = screen.factory.createButton ("label_ok");
			next.button.onClick.AddListener (OnNext);
			
			
			
			
		}

		void SETUP_DRARELIN()
		{
			qas = new QA[] {
				new QA ("craquage.q1.title", 5),
				new QA ("craquage.q2.title", 5),
				new QA ("craquage.q3.title", 10),
				new QA ("craquage.q4.title", 11),
				new QA ("craquage.q5.title", 7),
				
			};
		}

		void SETUP_PARK()
		{
			qas = new QA[] {
				new QA ("craquage.q1.title", 4),
				new QA ("craquage.q2.title", 4),
				new QA ("craquage.q3.title", 4),
				new QA ("craquage.q4.title", 4),
				new QA ("craquage.q5.title", 3),
				new QA ("craquage.q6.title", 4),


			};
		}
		public void OnNext()
		{
			
			QAIndex ++;
			
			
			// Past the last question, Done is called and CreateQAList is skipped, so qas is never
			// indexed out of range.
			if (QAIndex >= qas.Length) {
				Done();
				return;
			}
			
			CreateQAList();
			
			// The new toggle group is appended last, so the separator and button are moved back
			// below it.
			lastseperator.transform.SetAsLastSibling();
			next.transform.SetAsLastSibling();
		}
		
		public void Done()
		{
			if (OnDone!=null) {
				OnDone();
			}
			
			
			
		}
		public void CreateQAList()
		{
			
			QA qa = qas[QAIndex];
			
			// The previous question's toggles are removed so that only the current answers remain.
			if (multiple != null) {
				screen.factory.Remove(multiple);
			}
			
			// The title key is built from the index rather than qa.title; index 2 gives
			// "craquage.q3.title".
			title.label.text = ("craquage.q" + (QAIndex+1) + ".title").Translate();
			
			// Values run "0" to "n-1" while label keys count from a1. Question 1 in DRARELIN
			// therefore has values 0-4 labelled a1-a5.
			string [] ans = new string[qa.ans];
			
			for (int i = 0; i< ans.Length; i++) {
				ans[i] = i.ToString();
			}
			
			string [] ans2 = new string [qa.ans];
			
			for (int j = 0; j< ans2.Length; j++) {
				ans2[j] = ("craquage.q" + (QAIndex+1) +".a" + (j+1)).Translate(TranslationFailDefault.KEY);
			}
			
			
			multiple = screen.factory.createToggleMultiple(ans,ans2,true,false,-1);
			
			
			
		}
		
		
		protected override void OnBack()
		{
			base.OnBack();
			
			if (OnExit != null) {
				OnExit();
			}
		}
		
		protected override void OnClose()
		{
			base.OnClose();
			if (OnExit != null) {
				OnExit();
			}
		}
	}
}
