/*
 * Attribute holding one flag, Ignore, fixed by the constructor and true unless false is passed.
 */
using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// May be placed on classes, structs, enums, fields and properties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Struct)]
	public class TemplateIgnoreAttribute : Attribute
	{
		bool ignore;
		
		public TemplateIgnoreAttribute(bool ignore = true)
		{
			this.Ignore = ignore;
		}
		
		public bool Ignore
		{
			get
			{
				return this.ignore;
			}
			private set
			{
				this.ignore = value;
			}
		}
	}
}
