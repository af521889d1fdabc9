using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A component used in a way it does not allow, naming the component and the kind of error.
	/// </summary>
	public class BehaviourException : Exception
	{
		public BehaviourException(Component component, string message, ErrorType errorType)
			: base((component != null ? component.GetType().Name + ": " : "") + message)
		{
			Component = component;
			ErrorType = errorType;
		}

		public Component Component { get; }

		public ErrorType ErrorType { get; }
	}
}
