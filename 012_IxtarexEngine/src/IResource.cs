/*
 * Gives a resource its name through a read-only property.
 */
namespace Ixtarex.Engine
{
	public interface IResource
	{
		string ResourceName { get; }
	}
}
