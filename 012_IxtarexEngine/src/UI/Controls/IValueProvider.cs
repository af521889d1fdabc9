namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A control whose value can be set from outside, whatever its type.
	/// </summary>
	public interface IValueProvider
	{
		object Value { set; }
	}

	/// <summary>
	/// A control whose value has one type.
	/// </summary>
	public interface IValueProvider<T>
	{
		T Value { set; }
	}
}
