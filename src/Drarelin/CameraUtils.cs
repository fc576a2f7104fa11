using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Geometry of a plane facing the camera at some distance, where the 2D parts of the
	/// activities live (x to the screen's right, y up, z away from the camera).
	/// </summary>
	public static class CameraUtils
	{
		/// <summary>
		/// Puts t on the camera's axis at distance, turned like the camera. With useFixedView the
		/// plane faces the view given by the Euler angles (viewX, viewY, viewZ) instead of the
		/// camera's current rotation, e.g. a view the camera is still moving to; viewFieldOfView is
		/// the field of view of that view, for reference.
		/// </summary>
		public static void MoveTransformTo2DPlane(Transform t, Camera cam, float distance, bool useFixedView = false,
			float viewX = 0, float viewY = 0, float viewZ = 0, float viewFieldOfView = 0)
		{
			Quaternion rotation = useFixedView ? Quaternion.Euler(viewX, viewY, viewZ) : cam.transform.rotation;
			t.position = cam.transform.position + rotation * Vector3.forward * distance;
			t.rotation = rotation;
		}

		/// <summary>Height of the camera's view at distance (orthographic: twice its size).</summary>
		public static float getFrustumHeight(Camera cam, float distance)
		{
			if (cam.orthographic) { return cam.orthographicSize * 2f; }
			return 2f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public static float getFrustumWidth(Camera cam, float distance)
		{
			return getFrustumHeight(cam, distance) * cam.aspect;
		}
	}
}
