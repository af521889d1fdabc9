/*
 * Internal helper, not a menu, that pairs a text field name with an Action<Textfield> callback and
 * keeps a bool behind a write-only Value property. Update has an event-handler signature.
 */
namespace UserInterface.Screens
{
	using System;
	using System.Runtime.CompilerServices;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Controls;

	internal class DebugStatusText
	{
		/// <summary>
		/// Setter only: the value can be assigned through this property but never read.
		/// </summary>
		public bool Value { [MethodImpl(MethodImplOptions.NoInlining)] set	{ } }

		string textFieldName;
		Action<Textfield> updateTextField;

		bool value;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DebugStatusText(String textFieldName, Action<Textfield> updateTextField)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Update(object sender, EventArgs e)
		{

		}

	}

}
