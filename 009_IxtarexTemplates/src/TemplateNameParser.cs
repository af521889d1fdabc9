/*
 * Character cursor over a string: Current and Next give the character at the index and the one
 * after, or '\0' past the end.
 */
namespace Ixtarex.Templates
{
	internal class TemplateNameParser : SimpleParser
	{
	}
	
	internal class SimpleParser
	{
		int index;
		int len;
		string text;
		
		protected char Current
		{
			get
			{
				return (this.index >= this.len ? 1 : 0) != 0 ? char.MinValue : this.text[this.index];
			}
		}
		
		protected char Next
		{
			get
			{
				// Tests index + 1, so on the last character Next is already '\0'.
				return (this.index + 1 >= this.len ? 1 : 0) != 0 ? char.MinValue : this.text[this.index + 1];
			}
		}
		
		/// <summary>
		/// True once the index reaches the length.
		/// </summary>
		public bool IsEnd
		{
			get
			{
				return (this.index >= this.len ? 1 : 0) != 0;
			}
		}
		
		public string Text
		{
			get
			{
				return this.text;
			}
		}
		
		protected int CurrentIndex
		{
			get
			{
				return this.index;
			}
		}
	}
}
