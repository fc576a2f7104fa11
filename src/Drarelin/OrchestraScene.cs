using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The orchestra activity's object: its blobs, in note order (blob 6 is the solo blob), and the
	/// water drop prefab that falls on a blob when its note is due.
	/// </summary>
	public class OrchestraScene : BaseActivityObject
	{
		public OrchestraBlob[] blobs;
		public GameObject waterDropPrefab;
	}
}
