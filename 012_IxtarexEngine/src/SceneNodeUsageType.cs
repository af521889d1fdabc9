/*
 * Where a scene node is used: anywhere, in the game, or in the editor.
 */
namespace Ixtarex.Engine
{
	public enum SceneNodeUsageType
	{
		Any,
		Game,
		Editor
	}
}
