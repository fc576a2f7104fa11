using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// A coin thrown in the world when coins are won: it flies from where it was spawned, falls
	/// and disappears after its lifetime. Coin texts follow it on screen.
	/// </summary>
	public class CoinParticle : MonoBehaviour
	{
		public Vector3 velocity;
		public Vector3 gravity = Vector3.down * 40f;
		public float lifetime = 1f;

		private float age;

		public bool alive { get { return age < lifetime; } }

		void Update()
		{
			if (GameController.instance != null && GameController.instance.freezGame) { return; }
			velocity += gravity * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
			age += Time.deltaTime;
			if (age >= lifetime) { Destroy(gameObject); }
		}
	}
}
