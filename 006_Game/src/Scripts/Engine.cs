using System.Collections.Generic;

namespace Game.Scripts
{
    /// <summary>
    /// Named checks the board raises while its state must not be read, as the clusterizer does
    /// ("CLUSTER") during a stage transition.
    /// </summary>
    public static class Engine
    {
        private static readonly List<string> checks = new List<string>();

        public static void SetCheck(string name) => checks.Add(name);

        public static void ClearCheck(string name) => checks.Remove(name);
    }
}
