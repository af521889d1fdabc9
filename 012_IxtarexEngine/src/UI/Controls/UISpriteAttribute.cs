/*
 * An attribute that holds a display-object factory in Create and a child index set through
 * ChildIndex.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Controls
{
    public class UISpriteAttribute : Attribute
    {
        public Func<DisplayObject> Create;

        private int childIndex;

        public int ChildIndex { set { childIndex = value; } }

        public UISpriteAttribute(string callerFunction, Type callerType)
        {
        }
    }
}
