/*
 * Adds nothing to its base selector and serves only as a separate subtype.
 */
namespace Game.Scripts
{
    public class AreaEvaluationOrderlySelector : AreaEvaluationSelector
    {
    }
}
