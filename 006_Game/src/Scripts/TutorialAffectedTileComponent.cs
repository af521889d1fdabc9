/*
 * Component holding a tutorial step number and flags for tap, highlight and hand target, all
 * write-only from outside the class.
 */
namespace Game.Scripts
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    [Component("Scripts/TutorialAffectedTile", false)]
    public class TutorialAffectedTileComponent : Component
    {
        public int Step { set; private get; }

        public bool IsTappable { private get; set; }

        public bool IsHighlightable { private get; set; }

        public bool IsHandTarget { private get; set; }
    }
}
