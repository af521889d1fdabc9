/*
 * An attribute for fields and properties that carries a TargetStorageType, defaulting to Both.
 */
using System;

namespace Game.Utils
{
	[AttributeUsageAttribute(AttributeTargets.Field | AttributeTargets.Property)]
	public class TargetStorageAttribute : Attribute
	{
		public TargetStorageAttribute(TargetStorageType storageType = TargetStorageType.Both) { }

		public TargetStorageType StorageType { get; private set; }
	}
}
