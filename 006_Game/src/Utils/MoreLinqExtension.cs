namespace Game.Utils
{
	public static class MoreLinqExtension
	{
	}
}
