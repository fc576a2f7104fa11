/*
 * Registers each activity object in a static table keyed by its activity name, and greys it out or
 * restores it as its availability changes. Awake gathers the listed renderers' shared materials
 * and mesh bounds. Start picks up the GameController and forces SetAvailable, so the current state
 * is applied even though nothing changed. OnDestroy drops the table entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	public class BaseActivityObject : MonoBehaviour
	{
		/// <summary>
		/// Saturation written into the saturated shader whenever an object becomes unavailable;
		/// being static, a change reaches every object at its next switch.
		/// </summary>
		public static float defaultSaturation = 0.2f;
		
		public ActivityName activityName;
		
		public List<MeshRenderer> renderers;
		public List<SkinnedMeshRenderer> smrenderers;

		public GameObject availableActivityGameObject;
		public GameObject disabledActivityGameObject;
		
		/// <summary>
		/// Static, so it outlives any one scene; a second object with the same activityName makes
		/// the Add in Awake throw.
		/// </summary>
		public static Dictionary< ActivityName, BaseActivityObject > allActivityObjects = new Dictionary< ActivityName, BaseActivityObject >();

		/// <summary>
		/// Holds shared materials, so a shader swap also changes every other renderer using the
		/// same material asset.
		/// </summary>
		List<Material> materials = new List<Material>();

		protected bool _isAvailable;

		public bool isAvailable
		{
			get
			{
				return _isAvailable;
			}
		}

		[HideInInspector]
		public Bounds localBounds;

		protected Vector3 startPosition;
		protected Quaternion startRotation;
		protected GameController game;
		/// <summary>
		/// True when both models are assigned, since SetAvailable calls SetActive on each; with
		/// only one, it is logged and nothing is switched.
		/// </summary>
		bool SwitchGameObjectOnAvailabilityChange;
		
		private void Log( string str )
		{
			Debug.LogWarning( "[BaseActivityObject] " + name + " " + str );
		}

		public virtual void Awake()
		{
			if( availableActivityGameObject == null &&
			    disabledActivityGameObject == null )
			{
				SwitchGameObjectOnAvailabilityChange = false;
			}
			else
			{
				if( availableActivityGameObject == null )
				{
					Log("missing availableActivityGameObject");
				}
				
				if( disabledActivityGameObject == null )
				{
					Log("missing disabledActivityGameObject");
				}

				SwitchGameObjectOnAvailabilityChange = availableActivityGameObject != null && disabledActivityGameObject != null;
				
			}
			

			startPosition = transform.position;
			startRotation = transform.rotation;			
			
			allActivityObjects.Add( activityName, this );
			
			foreach( var r in renderers )
			{
				if( r == null )
					continue;
				
				MeshFilter filter = r.GetComponent< MeshFilter >();
				
				if( filter != null )
				{
					// localBounds starts as a zero-size box at the origin, so the origin stays
					// inside: a mesh centred at (2,0,0) with size (2,2,2) gives centre (1.5,0,0),
					// size (3,2,2).
					localBounds.Encapsulate( filter.mesh.bounds );
				}
				
				materials.Add( r.sharedMaterial );
			}
			
			foreach( var r in smrenderers )
			{
				if( r == null )
					continue;
				
				// A skinned renderer holds its own mesh, with no MeshFilter.
				if( r.sharedMesh != null )
				{
					localBounds.Encapsulate( r.sharedMesh.bounds );
				}
				
				materials.Add( r.sharedMaterial );
			}
		}

		public virtual void Start()
		{
			game = GameController.instance;

			SetAvailable( _isAvailable, true );
		}
		
		public virtual void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			// The world pose and lossyScale place the local bounds where the object sits in the
			// scene.
			Matrix4x4 transformMatrix = Matrix4x4.TRS( transform.position, transform.rotation, transform.lossyScale );
			Gizmos.matrix = transformMatrix;
			
			Gizmos.DrawWireCube( localBounds.center, localBounds.size );
		}
		
		public void SetAvailable( bool value, bool forceValue = false )
		{
			if( !forceValue &&
			    _isAvailable == value )
				return;
			
			// Before Start, game is null, so only the flag and models change; Start reapplies the
			// shaders by forcing the call.
			if( game != null )
			{
				foreach( var material in materials )
				{
					if( value )
					{
						material.shader = game.shaderActivityBase;
					}
					else
					{
						material.shader = game.shaderActivitySaturated;
						material.SetFloat( "_saturation", defaultSaturation );
					}
				}
			}
			
			_isAvailable = value;
			
			if( SwitchGameObjectOnAvailabilityChange )
			{
				availableActivityGameObject.gameObject.SetActive( _isAvailable );
				disabledActivityGameObject.gameObject.SetActive( !_isAvailable );
			}
		}

		public virtual void OnDestroy()
		{
			allActivityObjects.Remove( activityName );
		}
	}
}
