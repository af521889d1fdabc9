namespace Ixtarex.Sequences
{
	/// <summary>
	/// A link through which a property reads a variable that a collector block gathers.
	/// </summary>
	public class GetterLink : Link
	{
		public GetterLink(Connection source, Connection target) : base(source, target)
		{
		}
	}
}
