using System;
using System.IO;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Resources the game reads by name from the data paths: a name without extension names the
	/// file name.json, else name.txt, else the name itself.
	/// </summary>
	public static class Resources
	{
		static readonly string[] extensions = { ".json", ".txt", "" };

		/// <summary>
		/// A new object made from the prefab template at that path, under the parent, drawn in the
		/// render layer.
		/// </summary>
		public static GameObject InstantiatePrefab(string path, Transform parent, int renderLayer)
		{
			var gameObject = parent.GameObject.Instantiate(path);
			parent.GameObject.AddChild(gameObject);
			gameObject.RenderLayers = renderLayer.ToString();
			return gameObject;
		}

		/// <summary>
		/// The resource of that name as a T: built from the file's text when T takes a string,
		/// else read from the file's JSON; null when no data path holds the file.
		/// </summary>
		public static T Load<T>(string path) where T : class
		{
			FileSystemManager fileSystem = GameApplication.Instance?.FindSystem<FileSystemManager>();
			if (fileSystem == null)
				return null;
			foreach (string extension in extensions)
			{
				string file = fileSystem.FindDataFile(path + extension);
				if (file == null)
					continue;
				string text = File.ReadAllText(file);
				if (typeof(T).GetConstructor(new[] { typeof(string) }) != null)
					return (T)Activator.CreateInstance(typeof(T), text);
				return JsonConvert.DeserializeObject<T>(text);
			}
			return null;
		}
	}
}
