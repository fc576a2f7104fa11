using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Only holds references to the cloud sprites and has no behaviour of its own.
	/// </summary>
	public class Clouds : MonoBehaviour
	{

		public SpriteRenderer[] clouds;
		
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}
