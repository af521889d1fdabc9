/*
 * Formatting kinds for localized values; Smart is pinned to 0, and the rest follow in declaration
 * order.
 */
namespace Ixtarex.Engine
{
	public enum LocFormattingType
	{
		Smart = 0,
		LocId,
		Number,
		Real,
		Date,
		Time,
		DateTime,
	}
}
