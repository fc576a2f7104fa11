/*
 * Captures and restores a camera's viewpoint as plain serializable values. FromCamera reads
 * position, field of view and projection settings from a camera. ToCamera writes them back and
 * aims the camera from position toward target with world up. Clone returns a new copy, and
 * CopyFrom overwrites this instance and returns it. Both camera methods do nothing and return null
 * when given no camera.
 */
using UnityEngine;

namespace Drarelin
{
	[System.Serializable]
	public class CameraPOV
	{
		public Vector3 position = Vector3.zero;
		public Vector3 target = Vector3.zero;
		public float fieldOfView;
		public bool orthographic;
		public float orthographicSize = 10;
		
		
		/// <summary>
		/// Target is not read from the camera, so a later ToCamera aims at whatever target was last
		/// assigned or copied.
		/// </summary>
		public Camera FromCamera( Camera cam )
		{
			if ( cam == null ) return cam;
			position = cam.transform.position;
			fieldOfView = cam.fieldOfView;
			orthographic = cam.orthographic;
			orthographicSize = cam.orthographicSize;
			
			return cam;
		}
		
		public Camera ToCamera( Camera cam )
		{
			if ( cam == null ) return cam;
			cam.transform.position = position;
			cam.transform.rotation = Quaternion.LookRotation(target-position,Vector3.up);
			cam.orthographic = orthographic;
			cam.orthographicSize = orthographicSize;
			cam.fieldOfView = fieldOfView;
			return cam;
		}
		
		public CameraPOV Clone()
		{
			return new CameraPOV(){target=target,position=position,fieldOfView=fieldOfView,orthographic=orthographic,orthographicSize=orthographicSize} ;
		}
		
		public CameraPOV CopyFrom(CameraPOV cameraPOV)
		{
			target = cameraPOV.target;
			position = cameraPOV.position;
			fieldOfView = cameraPOV.fieldOfView;
			orthographic = cameraPOV.orthographic;
			orthographicSize = cameraPOV.orthographicSize;
			return this;
		}
	}
}
