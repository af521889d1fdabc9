namespace Game.Scripts.TenLevelChallengePianoFeature
{
	/// <summary>
	/// The piano of the ten-level challenge, as the challenge's screen holds it.
	/// </summary>
	public interface ITenLevelChallengePianoController
	{
	}
}
