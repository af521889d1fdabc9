/*
 * Returns the player to the previously loaded stage when the parent stage's discard-mark cinematic
 * stops. OnStart finds that cinematic among the stage's children and subscribes to its stop event.
 * The stop handler creates a ComeBackToPreviousLevel component and calls its DoAction, but only
 * when PauseComponent has recorded a last loaded stage name.
 */
namespace Game.Scripts
{
    using Ixtarex.Engine;
    using Game.Scripts.Stages;

    [Component("Scripts/DiscardMark", false)]
    public class DiscardMark : Component
    {
        private CinematicComponent cinematic;

        public override void OnStart()
        {
            var stage = this.GameObject.GetComponentInParent<Stage>();
            this.cinematic = stage.GetChild("Cinematic_YOURSELF_ULTIMATE_DISCARD_MARK") as CinematicComponent;
            this.cinematic.OnCinematicStop += this.Cinematic_CinematicStop;
        }

        private void Cinematic_CinematicStop(object sender, System.EventArgs args)
        {
            var stage = this.GameObject.GetComponentInParent<Stage>();
            if (!string.IsNullOrEmpty(Game.Scripts.Pause.PauseComponent.lastLoadedStageName))
            {
                var com = stage.World.CreateComponent("Scripts/ComeBackToPreviousLevel", "PreviousLevelLoader");
                (com as Game.Scripts.Pause.ComebackComponent).DoAction();
            }
            
        }
    }
}
