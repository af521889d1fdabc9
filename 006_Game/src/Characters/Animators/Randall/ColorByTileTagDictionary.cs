/*
 * Wraps a string-to-Color dictionary behind one set-only property.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Randall
{
    public class ColorByTileTagDictionary
    {
        public Dictionary<string, Color> Dictionary { set {} }
    }
}
