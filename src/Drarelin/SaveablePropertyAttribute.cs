using System;

namespace Drarelin
{
	/// <summary>
	/// Marks a field (or property) that SaveData.SetFromObject writes and GetForObject reads back.
	/// key: the entry's name in the save (null gives "TypeName.memberName"); defaultValue: what
	/// GetForObject sets when the save has no entry (null leaves the member as it is);
	/// destination: LOCAL entries stay on the device, REMOTE and ALL also go to the back office.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class SaveablePropertyAttribute : Attribute
	{
		public string key;
		public object defaultValue;
		public SaveablePropertyDestination destination;

		public SaveablePropertyAttribute(string key = null, object defaultValue = null, SaveablePropertyDestination destination = SaveablePropertyDestination.ALL)
		{
			this.key = key;
			this.defaultValue = defaultValue;
			this.destination = destination;
		}
	}
}
