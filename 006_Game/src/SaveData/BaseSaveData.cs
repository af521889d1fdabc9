/*
 * Empty abstract base that most of the save data classes derive from.
 */
namespace Game.SaveData
{
	public abstract class BaseSaveData
	{
	}
}
