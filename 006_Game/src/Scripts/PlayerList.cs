using System.Collections;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The players of a board, in turn order; the AI agents look for the first with a skill.
    /// </summary>
    public class PlayerList : Component, IEnumerable<GameLogic.Player>
    {
        private readonly List<GameLogic.Player> players = new List<GameLogic.Player>();

        public IEnumerator<GameLogic.Player> GetEnumerator() => players.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
