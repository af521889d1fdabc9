using Game.Utils.Selectors;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    /// <summary>
    /// On a flyer: how its template names are picked (the selector type) and the index the
    /// picking starts at.
    /// </summary>
    public class FlyerTemplateNameSelector : Component
    {
        public SelectorFactory.SelectorType SelectorType { get; set; }

        public int Index { get; set; }
    }
}
