/*
 * A NarrativeBubble subclass that adds nothing and only gives the bubble its own type.
 */
namespace UserInterface.MovieClips
{
    public class TutorialBubbleForStarReward : NarrativeBubble
    {
    }
}
