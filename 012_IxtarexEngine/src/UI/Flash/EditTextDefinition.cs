using System.Runtime;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Flash
{
	public class EditTextDefinition : CharacterDefinition
	{
		private EditTextDefinitionData data;

		public EditTextDefinition(SWFFile swfFile, int charID, EditTextDefinitionData data) : base(swfFile, charID)
		{
			this.Data = data;
		}

		/// <summary>
		/// The setter is private, so Data can only be assigned inside this class.
		/// </summary>
		public EditTextDefinitionData Data
		{
			get
			{
				return data;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				data = value;
			}
		}

		/// <summary>
		/// The field's rectangle in twips.
		/// </summary>
		public SWFRect Bounds { get { return data.Bounds; } }

		public FlashEditTextFlags FlashEditTextFlags { get { return data.Flags; } }

		public Color32 TextColor { get { return data.TextColor; } }

		public string InitialText { get { return data.InitialText; } }

		/// <summary>
		/// The class the movie links the field to, or null.
		/// </summary>
		public string ClassName { get { return data.ClassName; } }

		/// <summary>
		/// A text field made as the movie defines it.
		/// </summary>
		public override DisplayObject CreateInstance()
		{
			return new Textfield(this);
		}
	}
}
