/*
 * Builds an animator graph from a weighted map of clip names to neighbouring clips. For each clip
 * and each of its neighbours it adds three things: a switch on the clip's move, with the condition
 * that the input parameter equals the neighbour; a switch under the pair's RelationHash that lists
 * the in-between clip move and the clip's finished move; and a transition with the neighbour's
 * weight. WeightedAnimGraph must be set before start, and StartClip is optional.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game.Characters
{
  public partial class SimpleGraphAnimator : BaseAnimatorComponent, IFastAccess
  {
    public Dictionary<string, Dictionary<string, int>> WeightedAnimGraph;
    private string StartParam;

    public string StartClip { set { StartParam = value; } }

    protected override void SetUpOnStart()
    {
      foreach (KeyValuePair<string, Dictionary<string, int>> pair in WeightedAnimGraph)
      {
        foreach (var adjacents in pair.Value)
        {
            var pairKey = pair.Key;
            var adjacent = adjacents.Key;
            var weight = adjacents.Value;

            var clipMove = Moves.Actions.AnimClip(pairKey);
            var intermediaryMove = Moves.Actions.AnimClip(RelationHash(pairKey, adjacent));
            var clipFinishedMove = Moves.Actions.AnimFinished(pairKey);
            Switches.Add(clipMove, Switches.MakeConditionSwitch(Parameters.InParam.Name, Switches.Conditional.Equal, adjacent));
            Switches.Add(RelationHash(pairKey, adjacent), Switches.MakeUnblockingListSwitch(intermediaryMove, clipFinishedMove));
      
            Transitions.Add(pairKey, adjacent, Transitions.MakeSimpleTransition(intermediaryMove))
                       .Set(Transitions.Property.Weight, weight);
        }
      }

      // A null or empty StartClip leaves the animator's starting move unchanged.
      if (!string.IsNullOrEmpty(StartParam))
      {
        var animMove = Moves.Actions.AnimClip(StartParam);
        Move = animMove;
      }
    }

    protected override void TearDownOnStop()
    {
      // nothing to do
    }

    protected override void HandleEvent(AnimatorEventArgs e)
    {
      // nothing to do
    }
  }
}
