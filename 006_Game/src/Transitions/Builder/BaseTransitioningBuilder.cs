using Game.Utils;
using static Game.Utils.EaseHelper;
using Ixtarex.Engine;
using static Game.Transitions.Builder.ReferenceMode;

namespace Game.Transitions.Builder
{
	/// <summary>
	/// Declares no members itself. Transitioning.Builder returns a new instance on each access.
	/// </summary>
	public class BaseTransitioningBuilder : IBaseTransitioningBuilder
	{

	}
}
