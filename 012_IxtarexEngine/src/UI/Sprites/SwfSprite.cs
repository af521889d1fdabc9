/*
 * Sprite that hosts a single Flash display object, either loaded from a .swf file through Path or
 * assigned directly through Swf. The Swf setter swaps the hosted object so that the new one takes
 * the place of the old.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Display;
using static Ixtarex.Util.Logging;
using static System.Collections.Specialized.BitVector32;
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Sprites
{
    [UIControl("Swf(Flash)", false)]
    public class SwfSprite : BaseSprite
    {
        private string path;
        private DisplayObject swf;

        [FileName("FilePath", "*.swf")]
        public string Path
        {
            set
            {
            }
        }

        [TemplateIgnore(true)]
        public DisplayObject Swf
        {
            // The first assignment finds no children and removes nothing, while later assignments
            // remove the previous swf before storing and adding the new value; for example, after
            // two assignments only the second object is added last.
            set
            {
                if (this.NumChildren > 0)
                    this.RemoveChild(swf);

                swf = value;
                this.AddChild(value);
            }
        }

        public SwfSprite()
        {
        }

        private void Load()
        {
            
        }
    }
}
