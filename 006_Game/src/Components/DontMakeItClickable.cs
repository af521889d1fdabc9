/*
 * A marker component with no members; only its presence on an object counts.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components
{
	public class DontMakeItClickable : Component, IFastAccess
	{
		public DontMakeItClickable()
		{
		}
	}
}
