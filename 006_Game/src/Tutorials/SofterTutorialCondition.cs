namespace Game.Tutorials
{
    /// <summary>
    /// Wraps the condition a booter is built with: it is active while the wrapped one is, and valid
    /// when the wrapped one is.
    /// </summary>
    public class SofterTutorialCondition : ITutorialCondition
    {
        readonly ITutorialCondition condition;

        public SofterTutorialCondition(ITutorialCondition condition)
        {
            this.condition = condition;
        }

        public void Activate()
        {
            condition.Activate();
        }

        public void Deactivate()
        {
            condition.Deactivate();
        }

        public bool IsConditionValid()
        {
            return condition.IsConditionValid();
        }
    }
}
