namespace Drarelin {
	/// <summary>
	/// Answers of the smoking-habits register page, sent as JSON with the registration.
	/// </summary>
	public class Survey1Data {
		public bool alreadyTriedQuitting;
		public int cigParPaquet;
		public int cigPerDay;
		public string[] cigTypes;
		public float prixPaquet;
		public bool ecig;
		public bool entourage;
	}
}
