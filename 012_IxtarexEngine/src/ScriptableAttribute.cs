using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Marks a component, property or method that sequences (the block scripts) may use.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, Inherited = true)]
	public class ScriptableAttribute : Attribute
	{
		public ScriptableAttribute(bool scriptable = true)
		{
			Scriptable = scriptable;
		}

		public bool Scriptable { get; }
	}
}
