/*
 * Adds rotationVector to the object's Euler angles every frame, unless GameController has frozen
 * the game.
 */
using UnityEngine;

namespace Drarelin
{
	public class Rotator : MonoBehaviour {
		public Vector3 rotationVector;
		void Start () {
		}
		void Update () {
			if(GameController.instance.freezGame){return;}
			this.gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.eulerAngles + rotationVector);
		}
	}
}
