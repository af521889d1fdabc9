namespace Game.DataTables
{
	/// <summary>
	/// A DLC's data waiting for its installation: the name of the bundle it comes in.
	/// </summary>
	public class Data
	{
		public string BundleName;
	}
}
