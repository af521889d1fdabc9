using System;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Raised when a control's value changes; the arguments are a ValueChangeEventArgs.
	/// </summary>
	public delegate void ValueChangeDelegate(object sender, EventArgs e);
}
