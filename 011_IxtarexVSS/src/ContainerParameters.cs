/*
 * Names two playback-duration parameters as long-valued identifiers, numbered 1 and 2.
 */
namespace Ixtarex.VSS
{
    public enum ContainerParameters : long
    {
        ElapsedPlaybackDuration = 1L,
        EffectiveElapsedPlaybackDuration = 2L,
    }
}
