// Stand-in for EasyTouch's Gesture (HedgehogTeam.EasyTouch): the state of one finger passed to the touch events.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		public int fingerIndex;
		public int touchCount;
		public Vector2 startPosition;
		public Vector2 position;
		public Vector2 deltaPosition;
		/// <summary>Real seconds since the finger went down.</summary>
		public float actionTime;
		public float deltaTime;
		/// <summary>Touch.pressure: 1 on a screen without pressure support.</summary>
		public float pressure = 1f;
		public bool isOverGui;

		public bool IsOverUIElement()
		{
			return EasyTouch.IsScreenPositionOverUI(position);
		}
	}
}
