/*
 * Base for subtitle handlers that draw through Flash display objects; each subclass reports the
 * display objects that show its subtitles.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Flash.Media
{
    public abstract class FlashSubtitleHandler : SubtitleHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract IEnumerable<DisplayObject> GetDisplayObjects();

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FlashSubtitleHandler()
        {
        }
    }
}
