namespace Ixtarex.Engine
{
	/// <summary>
	/// The material of a 2D sprite, drawn in a named sorting layer at an order within that layer.
	/// </summary>
	public class SpriteRenderer : MaterialComponent
	{
		public string SortingLayerName { get; set; }

		public int SortingOrder { get; set; }
	}
}
