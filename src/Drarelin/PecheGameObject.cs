using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The fishing activity's object. fishContainer holds the catch on the line;
	/// moneyCountEvolution is the payout rate (as a share of the catch's price per second) over the
	/// two seconds that a catch pays out; the default pays the whole price evenly.
	/// </summary>
	public class PecheGameObject : BaseActivityObject
	{
		public GameObject fishContainer;
		public AnimationCurve moneyCountEvolution = AnimationCurve.Linear(0f, 0.5f, 2f, 0.5f);

		public void Init()
		{
			CleanFishContainer();
		}

		public void Exit()
		{
			CleanFishContainer();
		}

		/// <summary>Destroys whatever hangs on the line.</summary>
		public void CleanFishContainer()
		{
			if (fishContainer == null) { return; }
			Transform t = fishContainer.transform;
			for (int i = t.childCount - 1; i >= 0; i--)
			{
				Destroy(t.GetChild(i).gameObject);
			}
		}
	}
}
