/*
 * Adds nothing to PaintAreaBase, so it paints as the base class does.
 */
using static Game.Utils.BallColorUtils;
using Ixtarex.Aspects;

namespace Game.Scripts.PaintArea {
    public class PaintAreaCarpet: PaintAreaBase, IFastAccess {
    }
}
