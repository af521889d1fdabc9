namespace Game.Characters.Cheats
{
  /// <summary>
  /// Reports the characters that lack one of the animation clips the game requires, one group of
  /// required clips at a time.
  /// </summary>
  public class CharacterAnimationClipProviderMonitor
  {
    public static readonly CharacterAnimationClipProviderMonitor Instance = new CharacterAnimationClipProviderMonitor();

    public void LogMissingDefaultClips()
    {
      MissingCharacterClipLogger.Log(RequiredCharacterClips.Defaults, "Default clips");
    }

    public void LogMissingSkillClips()
    {
      MissingCharacterClipLogger.Log(RequiredCharacterClips.Skills, "Skill clips");
    }

    public void LogMissingPoseClips()
    {
      MissingCharacterClipLogger.Log(RequiredCharacterClips.Poses, "Pose clips");
    }
  }
}
