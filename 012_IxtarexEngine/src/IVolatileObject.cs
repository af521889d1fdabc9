using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// An object that others hold by reference and that can be replaced by another one (a game
	/// object or component rebuilt from its template): OnReferenceChanged tells the holders, through
	/// ReferenceChanged, which object now stands in its place.
	/// </summary>
	public interface IVolatileObject
	{
		event ValueChangedEventHandler<object> ReferenceChanged;

		void OnReferenceChanged(object newReference);
	}
}
