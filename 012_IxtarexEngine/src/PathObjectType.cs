/*
 * Kinds of target a path can name: an object, a component or a property.
 */
namespace Ixtarex.Engine
{
	public enum PathObjectType
	{
		Object,
		Component,
		Property
	}
}
