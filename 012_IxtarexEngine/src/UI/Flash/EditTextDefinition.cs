using System.Runtime;
using System.Runtime.CompilerServices;
using glitch.ps3;

namespace Ixtarex.Engine.UI.Flash
{
	public class EditTextDefinition : CharacterDefinition
	{
		/// <summary>
		/// The setter is private, so Data can only be assigned inside this class.
		/// </summary>
		public EditTextDefinitionData Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}
	}
}
