using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Throws world coins (CoinParticle) from a point, e.g. when the balloon takes a coin.
	/// </summary>
	public class Coin3DSpawner : MonoBehaviour
	{
		public static Coin3DSpawner instance;

		/// <summary>The coin model; a bare object is used when none is set.</summary>
		public GameObject coinPrefab;
		public float coinLifetime = 1f;

		void Awake()
		{
			instance = this;
		}

		public CoinParticle SpawnCoin(Vector3 position, Vector3 velocity, Vector3 scale)
		{
			GameObject go = coinPrefab != null ? Instantiate(coinPrefab) : new GameObject("Coin");
			go.transform.SetParent(transform, true);
			go.transform.position = position;
			go.transform.localScale = scale;
			CoinParticle particle = go.GetComponent<CoinParticle>();
			if (particle == null) { particle = go.AddComponent<CoinParticle>(); }
			particle.velocity = velocity;
			particle.lifetime = coinLifetime;
			return particle;
		}

		void OnDestroy()
		{
			if (instance == this) { instance = null; }
		}
	}
}
