using System;

namespace Game.Grayout.ErasingStrategies
{
	/// <summary>
	/// One way of finding what to erase from the map's grayout; GrayoutEraser applies each erase it reports.
	/// </summary>
	public interface IGrayoutErasingStrategy
	{
		event EventHandler<EraseEventArgs> OnActivate;
	}
}
