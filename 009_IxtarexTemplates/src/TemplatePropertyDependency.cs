/*
 * Attribute for fields and properties that carries one property name, set in the constructor and
 * read-only afterwards.
 */
using System;

namespace Ixtarex.Templates
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class TemplatePropertyDependency : Attribute
	{
		string propertyName;
		
		public TemplatePropertyDependency(string propertyName)
		{
			this.PropertyName = propertyName;
		}
		
		public string PropertyName
		{
			get
			{
				return this.propertyName;
			}
			private set
			{
				this.propertyName = value;
			}
		}
	}
}
