using System;

namespace Ixtarex.Engine.UI.VFX
{
	/// <summary>
	/// An object registered with its world's visit handlers (World.AddComponentVisitHandlers) that a
	/// VFXPool on the same stage updates on each of its advances with the elapsed time.
	/// </summary>
	public interface UpdateHandler
	{
		void OnUpdate(TimeSpan dt);
	}
}
