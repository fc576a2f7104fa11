/*
 * Stretches a berserk bar and its two side pieces to the distance it will fall during Berserktime,
 * then moves the bar down by a fixed amount each physics step. Start sizes and places everything
 * once, and FixedUpdate does the motion after that, pausing while the game is frozen.
 */
using UnityEngine;

namespace Drarelin
{
	public class BoxeBerserkManager : MonoBehaviour 
	{
		public float Berserktime;
		public GameObject multTapLeft;
		public GameObject multTapRight;

		protected Vector3 initPos;
		public float initTime;
		public float speed;

		protected GameObject go;

		// Use this for initialization
		void Start () 
		{
			go = this.gameObject;
			Debug.Log(go.transform.parent.rectTransform().rect.height);
			// The number of fixed steps per second, times Berserktime, times the distance per
			// step, gives the total fall distance. For example, 50 steps × 2 s × 5 = 500 units of
			// height.
			float newHeight = (1/Time.fixedDeltaTime) * Berserktime * speed;

			go.GetComponent<RectTransform>().SetHeight(newHeight,CoordinateSystem.IgnoreAnchorsAndPivot);
			multTapLeft.GetComponent<RectTransform>().SetHeight(newHeight,CoordinateSystem.IgnoreAnchorsAndPivot);
			multTapRight.GetComponent<RectTransform>().SetHeight(newHeight,CoordinateSystem.IgnoreAnchorsAndPivot);

			// Both side pieces start at y = 0 so they line up with the resized bar.
			multTapLeft.GetComponent<RectTransform>().SetPositionY(0,CoordinateSystem.IgnoreAnchorsAndPivot);
			multTapRight.GetComponent<RectTransform>().SetPositionY(0,CoordinateSystem.IgnoreAnchorsAndPivot);
			initPos = this.gameObject.transform.localPosition;
			initTime = Time.time;
		}

		void FixedUpdate()
		{
			if (GameController.instance.freezGame)
			{
				return;
			}

			// Only y changes, by speed each step. X and z are reset to their starting values.
			this.gameObject.transform.localPosition = new Vector3(initPos.x, this.gameObject.transform.localPosition.y-speed, initPos.z);
		}

		public float getSpeed(){
			return speed;
		}
	}
}
