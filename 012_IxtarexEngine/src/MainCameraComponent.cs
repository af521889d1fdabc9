using System.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A camera marked as the main one: a view whose camera goes takes a main camera before any
	/// other.
	/// </summary>
	[Component("Graphics/Main Camera", false), KeepInHeadlessMode(false)]
	public class MainCameraComponent : CameraComponent
	{
		/// <summary>
		/// The first main camera that is a T, or null when there is none.
		/// </summary>
		public static new T Any<T>() where T : CameraComponent
		{
			return All.OfType<MainCameraComponent>().OfType<T>().FirstOrDefault();
		}
	}
}
