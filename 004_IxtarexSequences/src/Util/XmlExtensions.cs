using System.Xml.Linq;

namespace Ixtarex.Sequences.Util
{
	public static class XmlExtensions
	{
		/// <summary>
		/// The value of the element's attribute of that name, or null when it has none.
		/// </summary>
		public static string AttributeValue(this XElement element, string name)
		{
			return element.Attribute(name)?.Value;
		}
	}
}
