using Ixtarex.Engine.Database;

namespace Game.Utils
{
	public static class TObjectExtension
	{
	}
}
