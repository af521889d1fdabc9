/*
 * Declares the public static class DisplayObjectExtension, which has no members.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utils
{
    public static class DisplayObjectExtension
    {
    }
}
