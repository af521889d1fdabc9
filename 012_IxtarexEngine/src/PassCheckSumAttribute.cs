using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a member whose value is left out of an object's checksum: a value derived from others
	/// (a path, the parents, a log) that would only repeat what the checksum already holds.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class PassCheckSumAttribute : Attribute
	{
	}
}
