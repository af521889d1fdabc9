/*
 * Debug commands in the "Characters" group that ask the animation clip provider monitor to log
 * missing character clips. The combined command logs default, skill and pose clips, in that order.
 */
using Ixtarex.Engine.UI.Diagnostics;

namespace Game.Characters.Cheats
{
  public static class MissingCharacterClipCheat
  {
    [Debug("Characters")]
    public static void LogAllMissingCharacterClips()
    {
      LogMissingCharacterDefaultClips();
      LogMissingCharacterSkillClips();
      LogMissingCharacterPoseClips();
    }

    [Debug("Characters")]
    public static void LogMissingCharacterDefaultClips()
    {
      CharacterAnimationClipProviderMonitor.Instance.LogMissingDefaultClips();
    }

    [Debug("Characters")]
    public static void LogMissingCharacterSkillClips()
    {
      CharacterAnimationClipProviderMonitor.Instance.LogMissingSkillClips();
    }

    [Debug("Characters")]
    public static void LogMissingCharacterPoseClips()
    {
      CharacterAnimationClipProviderMonitor.Instance.LogMissingPoseClips();
    }
  }
}
