using System.IO;

namespace Game.AI
{
    /// <summary>
    /// Keeps a copy of the level for each action an agent takes, and writes or reads them.
    /// </summary>
    public interface ISnapshotManager
    {
        void CreateSnapshot(IAIAction action);

        void SaveSnapshots(Stream stream);

        void LoadSnapshots(Stream stream);
    }
}
