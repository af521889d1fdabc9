using Game.Components;

namespace Game.DataTables
{
    /// <summary>
    /// The game's data tables, each a component of the running world.
    /// </summary>
    public class GameDataTable
    {
        public T GetTable<T>() where T : class => Find.First<T>();
    }
}
