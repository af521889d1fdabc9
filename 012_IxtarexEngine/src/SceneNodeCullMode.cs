/*
 * Culling state of a scene node: static, dynamic visible or dynamic hidden.
 */
namespace Ixtarex.Engine
{
	public enum SceneNodeCullMode
	{
		Static,
		DynamicVisible,
		DynamicHidden,
	}
}
