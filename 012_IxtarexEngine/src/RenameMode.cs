/*
 * Renaming choices: Default at 0, then IncrementSmallest, Guid and NoRename.
 */
namespace Ixtarex.Engine
{
	public enum RenameMode
	{
		Default = 0,
		IncrementSmallest,
		Guid,
		NoRename
	}
}
