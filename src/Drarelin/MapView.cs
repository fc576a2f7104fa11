/*
 * Turns each authored camera into a stored point of view. Awake adds the view to a static list,
 * copies the camera's position and projection settings into cameraPOV, then strips the camera and
 * every other component. GetByName scans the list by GameObject name and returns the first match,
 * or null after logging an error.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Drarelin
{
	public class MapView : MonoBehaviour
	{
		public CameraPOV cameraPOV = new CameraPOV();
		public static List<MapView> list = new List<MapView>();


		public static MapView GetByName( string mapviewname )
		{
			foreach( MapView item in list )
			{
				if( item.gameObject.name == mapviewname )
				{
					return item;
				}
			}

			Debug.LogError("[MapView.GetByName] couldn't find map view of name " + mapviewname );
			return null;
		}

		void Awake()
		{
			list.Add(this);

			// Awake needs a Camera on this object; without one, cam is null and the next line
			// fails.
			var cam = GetComponent<Camera>();
			
			// disable camera
			cam.enabled = false;
			
			// copy cam's pov to MapView
			cameraPOV.position = cam.transform.position;
			cameraPOV.fieldOfView = cam.fieldOfView;
			cameraPOV.orthographic = cam.orthographic;
			cameraPOV.orthographicSize = cam.orthographicSize;
			
			// destroy everything but the transform and this view
			foreach( Component comp in GetComponents<Component>() )
			{
				if( comp is Transform || comp is MapView )
					continue;
				
				DestroyImmediate( comp );
			}
		}

		void OnValidate()
		{
			Camera cam = GetComponent<Camera>();
			if( cam != null )
			{
				cameraPOV.fieldOfView = cam.fieldOfView;
			}
		}

		void OnDestroy()
		{
			if( list.Contains(this) )
			{
				list.Remove(this);
			}
		}
	}
}
