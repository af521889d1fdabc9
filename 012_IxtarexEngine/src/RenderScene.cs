namespace Ixtarex.Engine
{
	/// <summary>
	/// What the rendered scene stands on.
	/// </summary>
	public static class RenderScene
	{
		/// <summary>
		/// The scene's ground plane, onto which a camera can be moved (CameraComponent.Move); at
		/// first the plane y = 0.
		/// </summary>
		public static Plane Plane = new Plane(Vector3.Up, 0);
	}
}
