
namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Waits until the animation controller has no animation running.
    /// </summary>
    public class WaitForAnimation : IWaitable
    {
        private readonly CameraAnimationController controller;

        public WaitForAnimation(CameraAnimationController controller)
        {
            this.controller = controller;
        }

        public bool IsDone => controller.IsDone;
    }
}
