namespace Game.Scripts.Collectors
{
    /// <summary>
    /// A board element that holds content and releases it when it is collected.
    /// </summary>
    public interface IReleaseable
    {
        /// <summary>
        /// Whether the content is released even when the element is not collected normally.
        /// </summary>
        bool ForceReleaseContentEnabled { set; }
    }
}
