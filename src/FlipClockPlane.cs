/*
 * Swings a plane about the X axis by its phase, a fraction of a full turn, keeping it half its
 * height from the pivot like a flip-clock leaf.
 */
using UnityEngine;

public class FlipClockPlane : MonoBehaviour
{
	// Start rotation in euler angles
	public Vector3 startRotationV3;
	public Vector3 offset;
	private Quaternion startRotation;

	private float _phase;
	public float phase
	{
		get
		{
			return _phase;
		}
		set
		{
			// Phase 0.25 gives a 90 degree turn.
			float angle = value * 360;
			transform.localRotation = startRotation * Quaternion.AngleAxis(angle, Vector3.right);
			transform.localPosition = Quaternion.AngleAxis(angle, Vector3.right) * offset;
			_phase = value;
		}
	}


	void Awake()
	{
		Quaternion startRot = Quaternion.Euler(startRotationV3.x, startRotationV3.y, startRotationV3.z);
		transform.localRotation = startRot;
		startRotation = startRot;

		// This overwrites any offset set in the inspector, before any phase is applied.
		offset = new Vector3(0, transform.localScale.y / 2, 0);
	}
}
