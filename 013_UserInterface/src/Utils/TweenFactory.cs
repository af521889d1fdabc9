/*
 * Declares the public static class TweenFactory, which has no members.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace UserInterface.Utils
{
    public static class TweenFactory
    {
    }
}
