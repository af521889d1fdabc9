using System.Collections.Generic;
using Game.Scripts;
using Ixtarex.Engine;

namespace Game.BoardEffects
{
    /// <summary>
    /// Runs the board's wave effects: each becomes the level's wave over its tiles.
    /// </summary>
    public class BoardWaveController : Component
    {
        public void AddWaveEffect(BoardWaveEffect effect)
        {
            var level = Components.Find.First<Level>();
            if (level == null)
                return;

            level.BoardWaveEffector = new BoardWaveEffector(effect.Origin, new List<Tile>(level.AllTiles), effect.Frequency, effect.Amplutide, Time.Zero,
                effect.StayAtMax, effect.MovementType, effect.DistanceDelay, 0, effect.RampUpTime, effect.RampDownTime, effect.FalloffDistance);
        }
    }
}
