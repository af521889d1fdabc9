/*
 * Node kind whose children JsonTemplateWriter writes in order as a JSON array.
 */
namespace Ixtarex.Templates
{
	public class TArray : TNode
	{
		public TArray()
		{
		}
		
		public TArray(TName name) : base(name)
		{
		}
	}
}
