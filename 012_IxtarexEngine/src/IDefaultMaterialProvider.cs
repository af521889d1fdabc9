namespace Ixtarex.Engine
{
	/// <summary>
	/// A component that gives the objects of a game definition their default material: its
	/// shader, techniques and textures.
	/// </summary>
	public interface IDefaultMaterialProvider
	{
	}
}
