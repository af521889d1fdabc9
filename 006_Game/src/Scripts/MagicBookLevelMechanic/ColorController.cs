/*
 * Pushes the magic book's colors from a ColorProvider into a MaterialController: the book quad
 * color, one color per symbol slot, and the filled-symbol count for each progress element. Each
 * Schedule method defers its update through World.TimeManager, tied to this GameObject, while the
 * plain methods apply it at once. Both references arrive only through setters and must be set
 * before any update runs.
 */
using System;
using Game.Scripts.Guards;
using Game.Utils;
using static Game.Utils.BallColorUtils;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.MagicBookLevelMechanic {
    [Component("Scripts/LevelMechanics/MagicBook/ColorController")]
    public class ColorController : Component , IFastAccess {

        MaterialController _materialController;
        public MaterialController MaterialController { set { _materialController = value; } }

        ColorProvider _colorProvider;
        public ColorProvider ColorProvider { set { _colorProvider = value; } }

        [Exposed]
        public void ScheduleUpdateBookColor(Time delay)
        {
            World.TimeManager.Add(delay, () => UpdateBookColor(), GameObject);
        }
    
        [Exposed]
        public void UpdateBookColor()
        {
            var color = _colorProvider.Color;

            // The ball color's Index is passed to FromRgba32, so it is read as a packed 32-bit
            // RGBA value.
            Ixtarex.Engine.Color colorComponents = Ixtarex.Engine.Color.FromRgba32(color.Index);

            _materialController.ScheduleSetQuadColor(colorComponents);
        }

        [Exposed]
        public void ScheduleUpdateBookSymbols(Time delay)
        {
            World.TimeManager.Add(delay, () => UpdateBookSymbols(), GameObject);
            // The filled counts depend on the symbols too, so they are scheduled with the same
            // delay.
            ScheduleUpdateFilledSymbolCounts(delay);
        }

        [Exposed]
        public void UpdateBookSymbols()
        {
            var symbolColors = _colorProvider.SymbolColors;
            for (var i = 0; i < symbolColors.Count; ++i)
            {
                var color = symbolColors[i];

                Ixtarex.Engine.Color colorComponents = Ixtarex.Engine.Color.FromRgba32(color.Index);

                // Slot i gets the color at position i of SymbolColors, so slots follow the list's
                // order.
                _materialController.ScheduleSetSymbolColor(i, colorComponents);
            }
        }
    
        [Exposed]
        public void ScheduleUpdateFilledSymbolCounts(Time delay)
        {
            World.TimeManager.Add(delay, () => UpdateFilledSymbolCounts(), GameObject);
        }
    
        [Exposed]
        public void UpdateFilledSymbolCounts()
        {
            var colorIndex = _colorProvider.ColorIndex;
            var symbolColorIndices = _colorProvider.SymbolColors.ConvertToBallColorIndex();

            // For each progress element i, a symbol counts as filled if its progress index is past
            // i, or equals i with a color index below the current one; e.g. with ColorIndex 3, a
            // symbol at progress 2 with index 5 and one at progress 1 with index 2 give i=0: 2,
            // i=1: 2, i=2: 0.
            for (var i = 0; i < HUDLevelProgress.NumberOfCollectableElements; ++i)
            {
                var filledColorsCount = 0;
                foreach (var symbolColorIndex in symbolColorIndices)
                {
                    if (symbolColorIndex.GetProgressIndex() > i)
                    {
                        ++filledColorsCount;
                    }
                    else if (
                        symbolColorIndex.GetProgressIndex() == i &&  
                        symbolColorIndex < colorIndex
                    )
                    {
                        ++filledColorsCount;
                    }
                }

                _materialController.ScheduleSetFilledSymbolCount(i, filledColorsCount);
            }
        }
    }
}
