/*
 * A top-bar background movie clip with three size names as string constants and a SetSize method
 * that takes a string; like the other clips here, it implements IFastAccess.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.MovieClips
{
    public class BackgroundTopbar : MovieClip, IFastAccess
    {
        public const string Long = "long";

        public const string Medium = "medium";

        public const string Short = "short";
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// SetSize takes any string, so nothing at compile time limits callers to Long, Medium or
        /// Short.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSize(string size)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BackgroundTopbar()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
