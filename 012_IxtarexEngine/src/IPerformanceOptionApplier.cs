/*
 * Applies one named performance setting with an untyped value and returns a boolean.
 */
namespace Ixtarex.Engine
{
	public interface IPerformanceOptionApplier
	{
		bool ApplyPerformanceOption(string setting, object value);
	}
}
