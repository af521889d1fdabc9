using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Keeps values by key for the engine's components (the chosen language, ...), such as the
	/// local storage does in a file.
	/// </summary>
	public interface IDataProvider
	{
		/// <summary>
		/// The value kept under key, or null when there is none.
		/// </summary>
		JToken Get(string key);

		void Set(string key, JToken value);
	}
}
