using System;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Scripts.Events;

namespace Game.Characters
{
    /// <summary>
    /// The running game as the character files see it: its data tables, the inventory in use, and
    /// the level's start and close (the event manager's).
    /// </summary>
    public class GameState
    {
        public static GameState Instance { get; } = new GameState();

        public GameDataTable GameDataTable { get; } = new GameDataTable();

        public Inventory ActiveInventory { get; set; }

        public event Action OnLevelStarted
        {
            add { Find.First<EventManager>().OnLevelStarted += value; }
            remove { Find.First<EventManager>().OnLevelStarted -= value; }
        }

        public event Action OnLevelClosed
        {
            add { Find.First<EventManager>().OnLevelClosed += value; }
            remove { Find.First<EventManager>().OnLevelClosed -= value; }
        }
    }
}
