/*
 * Declares two extension methods callable on any DisplayObject, each generic over a
 * DisplayObjectContainer type T that callers must state explicitly, since no parameter uses it.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
    public static class ViewsStackExtensions
    {
        public static void PopAllAboveView<T>(this DisplayObject fromTarget, Type type) where T : DisplayObjectContainer
        {
        }

        public static void ClearViews<T>(this DisplayObject fromTarget) where T : DisplayObjectContainer
        {
        }
    }
}
