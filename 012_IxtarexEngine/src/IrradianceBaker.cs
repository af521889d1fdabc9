/*
 * Selects which of two irradiance baking back ends to use: BuiltIn or Enlighten.
 */
namespace Ixtarex.Engine
{
	public enum IrradianceBaker
	{
		BuiltIn,
		Enlighten,
	}
}
