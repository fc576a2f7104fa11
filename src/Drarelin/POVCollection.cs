/*
 * Pairs each activity with a wide and a close-up MapView and a box collider. GetByActivity and
 * GetByCollider find a pair by scanning items and return the first match, or null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Drarelin
{
	public class POVCollection : MonoBehaviour
	{
		public List<POVCollectionItem> items;
		[HideInInspector]
		public Dictionary<ActivityName, POVCollectionItem> itemsDic;

		void Awake()
		{
			// Add throws if two items share an activity name.
			itemsDic = new Dictionary<ActivityName, POVCollectionItem>();
			foreach( var item in items )
			{
				itemsDic.Add( item.name, item );
			}
		}

		void Start ()
		{
		}
		
		void Update ()
		{
		}

		public POVCollectionItem GetByActivity( ActivityName activity )
		{
			foreach( var item in items )
			{
				if( item.name == activity )
				{
					return item;
				}
			}
			
			return null;
		}

		public POVCollectionItem GetByCollider( Collider collider )
		{
			foreach( var item in items )
			{
				if( item.box == collider )
				{
					return item;
				}
			}

			return null;
		}
	}

	[System.Serializable]
	public class POVCollectionItem
	{
		public ActivityName name;
		public MapView wide;
		public MapView closeup;
		public BoxCollider box;
	}
}
