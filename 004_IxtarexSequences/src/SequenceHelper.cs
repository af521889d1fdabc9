using System;

namespace Ixtarex.Sequences
{
	public static class SequenceHelper
	{
		/// <summary>
		/// Told of each node triggered by name, with its sender and argument, for the sequences
		/// that wait on it.
		/// </summary>
		public static event Action<string, object, object> NodeTriggered;

		public static void TriggerNode(string nodeName, object sender, object argument) => NodeTriggered?.Invoke(nodeName, sender, argument);
	}
}
