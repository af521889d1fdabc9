/*
 * Holds two engine colors that any code can read but only this class can set.
 */
namespace Game {
using Ixtarex.Engine;

public static class Colors {
	public static Color fromColor { get; private set; }
	public static Color toColor { get; private set; }
	}
}
