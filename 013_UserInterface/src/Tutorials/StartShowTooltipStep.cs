/*
 * Holds the settings of one tooltip step: a soft-tutorial type and a step number that callers set,
 * and a hole sprite that anyone can read but only this class can write. Invoke is the only public
 * entry point. The private helpers take tile sequences to highlight, to limit taps to, to cut a
 * hole around and to point the tutorial hand at, plus helpers for bubble positioning and tracking.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Tutorials
{
    public class StartShowTooltipStep
    {
        public SoftTutorialType TutorialType { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Because the setter is private, outside code can read Hole but only this class can
        /// replace it.
        /// </summary>
        public Sprite Hole { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int Step { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        private FreeBlastTapLogic TapLogic { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Invoke()
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTiles()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBubblePosition()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HighlightTiles(IEnumerable<Tile> tiles)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LimitTapToTiles(IEnumerable<Tile> tiles)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateHole(IEnumerable<Tile> tiles)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTutorialHandOnMc(IEnumerable<Tile> tiles)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Track()
        {
        }
    }
}
