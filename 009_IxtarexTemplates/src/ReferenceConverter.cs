namespace Ixtarex.Templates
{
	/// <summary>
	/// Converter for reference values: their members (the referenced path) are set like any
	/// object's.
	/// </summary>
	internal class ReferenceConverter : DefaultConverter
	{
		public ReferenceConverter() : base(typeof(ReferenceValue))
		{
		}
	}
}
