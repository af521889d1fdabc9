using System;
using System.Collections.Generic;
using System.IO;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the online-service wrappers ask of the engine: whether it is playing, the systems to
	/// close once the current frame is over, and the user's persistent data folder.
	/// </summary>
	public static class EngineLib
	{
		public static readonly object m_SystemsToDeleteLock = new object();

		/// <summary>
		/// Systems disposed while the engine plays; DeleteSystems, called each frame by the online
		/// services' system, closes them.
		/// </summary>
		public static readonly List<IDisposable> m_SystemsToDelete = new List<IDisposable>();

		/// <summary>
		/// The engine plays while the game application it runs exists.
		/// </summary>
		public static bool IsPlaying()
		{
			return GameApplication.Instance != null;
		}

		public static void DeleteSystems()
		{
			List<IDisposable> systems;
			lock (m_SystemsToDeleteLock)
			{
				systems = new List<IDisposable>(m_SystemsToDelete);
				m_SystemsToDelete.Clear();
			}
			foreach (IDisposable system in systems)
				system.Dispose();
		}

		/// <summary>
		/// The folder where the program keeps the user's own files, created on first use.
		/// </summary>
		public static string GetUserPersistantDataPath()
		{
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
				Environment.SpecialFolderOption.Create), "Program");
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
