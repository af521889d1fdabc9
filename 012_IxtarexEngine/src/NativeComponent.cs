using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Tells its object's other components each time the object is enabled again, after it is.
	/// </summary>
	public class NativeComponent : Component
	{
		public event Action PostEnable;

		public override void OnActivate()
		{
			PostEnable?.Invoke();
		}
	}
}
