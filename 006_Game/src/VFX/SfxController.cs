namespace Game.VFX
{
    /// <summary>
    /// Plays a sound effect by its name on the global audio actor.
    /// </summary>
    public class SfxController
    {
        /// <summary>
        /// A null or empty name plays nothing, as does a world with no audio actor.
        /// </summary>
        public void PlaySfx(string sfxName)
        {
            if (!string.IsNullOrEmpty(sfxName))
                Game.Components.Find.First<Ixtarex.VSS.AudioGlobalActorComponent>()?.StartAction(sfxName);
        }
    }
}
