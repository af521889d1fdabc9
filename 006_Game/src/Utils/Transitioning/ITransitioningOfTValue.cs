namespace Game.Utils.Transitioning
{
	/// <summary>
	/// A transition of a TValue: Target is where it goes, Current where it stands now.
	/// </summary>
	public interface ITransitioning<TValue>
	{
		TValue Target { set; }

		TValue Current { set; }
	}
}
