using UnityEngine;

/// <summary>
/// Turns its object around axis (the island's sky and sea effects): at speed degrees per second
/// in the base direction, or, while baseDirection is off (the balloon ride), the other way at
/// tempSpeed.
/// </summary>
public class EFFECT_ROTATE : MonoBehaviour
{
	public static EFFECT_ROTATE instance;

	public Vector3 axis = Vector3.up;
	public float speed = 1f;
	[HideInInspector] public bool baseDirection = true;
	[HideInInspector] public float tempSpeed;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		float angle = baseDirection ? speed : -tempSpeed;
		transform.Rotate(axis, angle * Time.deltaTime, Space.Self);
	}

	void OnDestroy()
	{
		if (instance == this) { instance = null; }
	}
}
