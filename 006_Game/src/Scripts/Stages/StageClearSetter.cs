using System;
using System.Collections.Generic;

namespace Game.Scripts.Stages
{
    /// <summary>
    /// Ties a stage to the clearer of its tiles; each filter is asked, with whether a clear is
    /// requested, whether the stage may be cleared.
    /// </summary>
    internal class StageClearSetter
    {
        public StageClearSetter(StageClearer stageClearer, Stage stage) =>
            (StageClearer, Stage) = (stageClearer, stage);

        public StageClearer StageClearer { get; }

        public Stage Stage { get; }

        public List<Func<bool, bool>> ClearCommandFilter { get; } = new List<Func<bool, bool>>();
    }
}
