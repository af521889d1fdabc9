using System.Collections.Generic;
using System.Linq;

namespace Game.Scripts.Stages
{
    /// <summary>
    /// Finds the lowest common ancestor of stages in the tree of stages (each stage's parent
    /// stage).
    /// </summary>
    public class LcaFinder
    {
        /// <summary>
        /// The deepest stage that is a stage of the set or an ancestor of each of them; null when
        /// the set is empty or the stages share none.
        /// </summary>
        public Stage GetLCA(ISet<Stage> stages)
        {
            Stage lca = null;
            foreach (var stage in stages)
            {
                if (lca == null)
                {
                    lca = stage;
                    continue;
                }
                var ancestors = new HashSet<Stage>(Ancestors(stage));
                lca = Ancestors(lca).FirstOrDefault(ancestors.Contains);
                if (lca == null)
                    return null;
            }
            return lca;
        }

        private static IEnumerable<Stage> Ancestors(Stage stage)
        {
            for (var current = stage; current != null; current = current.parentStage)
                yield return current;
        }
    }
}
