/*
 * Builds the smoking-habits page and checks it. Yes/no questions come from createToggleDuo with
 * ids "yes" and "no". Counts and price come from embed inputs. The tobacco kinds come from a
 * checkbox group keyed by cigTypeIds. CheckForm demands an answer to each yes/no, positive numbers
 * and at least one kind, calling Require on every field before returning.
 */
using System.Collections.Generic;

namespace Drarelin {
	/// <summary>
	/// Smoking habits page: tried quitting before, cigarettes per pack and per day, kinds smoked,
	/// pack price, e-cigarette, smokers around.
	/// </summary>
	public class UIFormQ1 : UIRegisterFormBase {
		/// <summary>
		/// Each id also builds its label key, so "rolled" becomes "q1.cigtypes.rolled". Adding an
		/// id needs a matching translation key.
		/// </summary>
		public string[] cigTypeIds = new string[] { "cigarette", "rolled", "cigar", "pipe" };

		public UIElementToggleGroup quit;
		public UIElementEmbedInput cigpaquet;
		public UIElementEmbedInput cigjour;
		public UIElementToggleMultiple cigtypes;
		public UIElementEmbedInput prix;
		public UIElementToggleGroup ecig;
		public UIElementToggleGroup entourage;

		public override void CreateForm(UIRegister register) {
			base.CreateForm(register);
			quit = YesNo("quit", "q1.quit");
			cigjour = Embed("cigjour", "q1.cigjour.1", "q1.cigjour.2");
			cigpaquet = Embed("cigpaquet", "q1.cigpaquet.1", "q1.cigpaquet.2");
			prix = Embed("prix", "q1.prix.1", "q1.prix.2");
			formFactory.createLabel("q1.cigtypes");
			string[] labels = new string[cigTypeIds.Length];
			// labels is built in the same order as cigTypeIds, so ids and labels pair up by index.
			for (int i = 0; i < labels.Length; i++) labels[i] = "q1.cigtypes." + cigTypeIds[i];
			cigtypes = Watch(formFactory.createToggleMultipleCheckbox(cigTypeIds, labels, false, true));
			cigtypes.setName("cigtypes");
			ecig = YesNo("ecig", "q1.ecig");
			entourage = YesNo("entourage", "q1.entourage");
			CreateFormButton("register.next", "next");
		}

		UIElementToggleGroup YesNo(string name, string label) {
			UIElementToggleGroup g = Watch(formFactory.createToggleDuo(label, "label_yes", "label_no", "yes", "no"));
			g.setName(name);
			return g;
		}

		UIElementEmbedInput Embed(string name, string l1, string l2) {
			UIElementEmbedInput e = Watch(formFactory.createEmbedInput(l1, l2, "0"));
			e.setName(name);
			// Each embed input is translated right after creation.
			e.TranslateNow();
			return e;
		}

		protected override bool CheckForm() {
			bool ok = true;
			ok &= Require(quit, quit.hasSelection);
			// Zero or negative counts and price are rejected.
			ok &= Require(cigjour, cigjour.GetInt() > 0);
			ok &= Require(cigpaquet, cigpaquet.GetInt() > 0);
			ok &= Require(prix, prix.GetFloat() > 0f);
			List<string> types = cigtypes.GetSelectedIDs();
			// At least one kind must be ticked.
			ok &= Require(cigtypes, types.Count > 0);
			ok &= Require(ecig, ecig.hasSelection);
			ok &= Require(entourage, entourage.hasSelection);
			return ok;
		}
	}
}
