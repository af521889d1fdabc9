using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks an object created from a template by <see cref="LoadAsync"/>, so that its owner destroys
	/// it through the mark.
	/// </summary>
	public class Template : Component
	{
		/// <summary>
		/// Creates an object from the template at <paramref name="template"/> in the application's
		/// world and marks it; null when the template could not be created.
		/// </summary>
		public static async Task<GameObject> LoadAsync(string template, CancellationToken cancellation)
		{
			GameObject gameObject = await GameApplication.Instance.World.CreateAsync(template, template, cancellationToken: cancellation);
			gameObject?.AddComponent<Template>();
			return gameObject;
		}

		/// <summary>
		/// Destroys the object created from the template. The engine destroys an object's children
		/// with it, so <paramref name="recursive"/> asks for what always happens.
		/// </summary>
		public void Destroy(bool recursive)
		{
			GameObject.Destroy();
		}
	}
}
