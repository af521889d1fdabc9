using System;
using System.Collections.Generic;
using System.IO;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Render resources (textures, materials) found by name in the data paths and created from
	/// their files.
	/// </summary>
	public static class Resource
	{
		static readonly Dictionary<string, Material> sharedMaterials = new Dictionary<string, Material>();

		/// <summary>
		/// The full path of the file of that name, under the folder when one is given, looked up
		/// in the data paths; null when no data path holds it.
		/// </summary>
		public static string GetPath<T>(string name, string folder) where T : class
		{
			if (string.IsNullOrEmpty(name))
				return null;
			FileSystemManager fileSystem = GameApplication.Instance?.FindSystem<FileSystemManager>();
			if (fileSystem == null)
				return null;
			return fileSystem.FindDataFile(folder == null ? name : Path.Combine(folder, name));
		}

		/// <summary>
		/// The material (a .bdae file) or texture of the file of that name in the data paths; null
		/// when no data path holds it.
		/// </summary>
		public static object Load(string name)
		{
			string path = GetPath<object>(name, null);
			if (path == null)
				return null;
			if (path.EndsWith(".bdae", StringComparison.OrdinalIgnoreCase))
				return new Material(path);
			return Texture.Create2DFromFile(path, ResourceCreationFlags.None);
		}

		/// <summary>
		/// The texture or material that the file at that path describes.
		/// </summary>
		public static T Create<T>(string path, ResourceCreationFlags flags) where T : class
		{
			if (typeof(T) == typeof(Texture))
				return (T)(object)Texture.Create2DFromFile(path, flags);
			if (typeof(T) == typeof(Material))
				return (T)(object)new Material(path);
			throw new NotSupportedException("No resource of type " + typeof(T).Name + " is created from a file");
		}

		/// <summary>
		/// The material that the file of that name describes: a material of its own when unique,
		/// else the one material of that name that all such callers share.
		/// </summary>
		public static Material CreateMaterial(string name, bool unique = true)
		{
			if (unique)
				return new Material(name);
			lock (sharedMaterials)
			{
				Material material;
				if (!sharedMaterials.TryGetValue(name, out material) || material.Handle == IntPtr.Zero)
					sharedMaterials[name] = material = new Material(name);
				return new Material(material);
			}
		}
	}
}
