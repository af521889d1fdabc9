namespace Ixtarex.Engine
{
	/// <summary>
	/// How GameObject.LinkTo attaches an object: keeping its transform relative to the new parent
	/// or not.
	/// </summary>
	public struct LinkOptions
	{
		public bool RelativeTransform { get; set; }
	}
}
