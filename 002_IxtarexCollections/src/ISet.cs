namespace Ixtarex.Collections
{
	/// <summary>
	/// Non-generic marker that Ixtarex.Collections.HashSet&lt;T&gt; carries, so a set can be recognised
	/// whatever its item type.
	/// </summary>
	public interface ISet
	{
	}
}
