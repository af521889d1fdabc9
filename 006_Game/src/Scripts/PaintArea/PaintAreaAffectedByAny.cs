/*
 * A PaintAreaBase subclass marked IFastAccess that adds no members of its own.
 */
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;

namespace Game.Scripts.PaintArea
{
	public class PaintAreaAffectedByAny : PaintAreaBase, IFastAccess
	{

		public PaintAreaAffectedByAny()
		{
		}
	}
}
