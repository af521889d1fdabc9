/*
 * A StringEnumConverter subclass that adds nothing, so enums are written as names.
 */
using Newtonsoft.Json.Converters;

namespace Game.Utils.JsonConverters
{
	public class PostProgressStateEnumConverter : StringEnumConverter { }
}
