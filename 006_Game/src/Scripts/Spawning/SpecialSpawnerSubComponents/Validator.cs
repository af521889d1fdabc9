using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;

namespace Game.Scripts.Spawning.SpecialSpawnerSubComponents
{
	/// <summary>
	/// A help class used by the SpecialSpawner class to validate its inspector parameters.
	/// </summary>
	public class Validator
	{
		private readonly SpecialSpawner specialSpawner;
		private readonly string logFileName;

		/// <summary>
		/// Creates a Validator instance.
		/// </summary>
		/// <param name="specialSpawner">The specialSpawner the Validator instance validates.</param>
		public Validator(SpecialSpawner specialSpawner)
		{
			// The reference is readonly, so a Validator always checks the spawner it was built
			// with.
			this.specialSpawner = specialSpawner;
		}

		/// <summary>
		/// Reports an error naming the spawner and the field when the field's value is not set.
		/// </summary>
		/// <returns>True when the value is set.</returns>
		public bool ValidateField(string fieldName, object value)
		{
			if (value != null)
				return true;
			Ixtarex.Logs.Log.Error(string.Format("{0}: {1} is not set", specialSpawner.GameObject?.Name, fieldName));
			return false;
		}
	}
}
