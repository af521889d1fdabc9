/*
 * Characters and tokens used in path queries. The self marker and the property separator are both
 * '.', and the parent token is the two-character string "..".
 */
namespace Ixtarex.Engine
{
	public static class PathQueryConstants
	{
		public const char Separator = '/';
		public const string Parent = "..";
		public const char Self = '.';
		public const char ComponentSeparator = ':';
		public const char PropertySeparator = '.';
	}
}
