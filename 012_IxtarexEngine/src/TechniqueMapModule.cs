namespace Ixtarex.Engine
{
	/// <summary>
	/// A technique map file: the rules, read by the native renderer, that put one technique of a
	/// material in place of another.
	/// </summary>
	public class TechniqueMapModule
	{
		public TechniqueMapModule(string fileName)
		{
			FileName = fileName;
		}

		public string FileName { get; }

		/// <summary>
		/// The number of technique map components that hold this module under its file name.
		/// </summary>
		public int ReferenceCount { get; private set; } = 1;

		/// <summary>
		/// True while one of the components that use this module is active.
		/// </summary>
		public bool IsActive { get { return activeCount > 0; } }

		int activeCount;

		public void AddRef()
		{
			ReferenceCount++;
		}

		public void OnActivate()
		{
			activeCount++;
		}

		public void OnDeactivate()
		{
			if (activeCount > 0)
				activeCount--;
		}
	}
}
