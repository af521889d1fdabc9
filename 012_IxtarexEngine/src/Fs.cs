using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Loads the objects saved in the files of the program's data.
	/// </summary>
	public static class Fs
	{
		/// <summary>
		/// Creates the object saved at <paramref name="path"/> in the application's world and adds it to
		/// <paramref name="loaded"/> when a list is given; null when the file holds no such object.
		/// </summary>
		public static async Task<T> LoadAsync<T>(string path, List<GameObject> loaded, IProgress<float> progress) where T : class
		{
			GameObject gameObject = await GameApplication.Instance.World.CreateAsync(path, System.IO.Path.GetFileNameWithoutExtension(path), default, progress);
			if (gameObject != null)
				loaded?.Add(gameObject);
			return gameObject as T;
		}
	}
}
