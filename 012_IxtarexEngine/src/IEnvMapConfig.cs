namespace Ixtarex.Engine
{
	/// <summary>
	/// The environment-map settings that IBLManagerComponent shares between its managers.
	/// </summary>
	public interface IEnvMapConfig
	{
	}
}
