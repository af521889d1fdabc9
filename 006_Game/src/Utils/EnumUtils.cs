/*
 * Declares an empty class; the aliases name EaseHelper's two enums.
 */
using Ixtarex.Engine;
using Direction = Game.Utils.EaseHelper.Direction;
using BaseFunction = Game.Utils.EaseHelper.BaseFunction;

namespace Game.Utils
{
    public class EnumUtils
    {
    }
}
