namespace Ixtarex.Sequences
{
	/// <summary>
	/// A connection added to a block as one more argument, made after one of the block's own
	/// connections.
	/// </summary>
	public class Parameter : Connection
	{
		public Parameter(string name, string category, bool isInput, bool isFlow, bool isDynamic, ConnectionType type, bool isVisible) : base(name, null, type, typeof(object))
		{
			this.Category = category;
			this.IsFlow = isFlow;
			this.IsDynamic = isDynamic;
			this.IsVisible = isVisible;
		}

		public bool IsVisible { get; private set; }
	}
}
