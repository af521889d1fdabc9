/*
 * Post-process component with no settings of its own. Its fast-access map is empty, so
 * SetFastValue hands every token to the base component.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Graphics/Post Process/Pass Through")]
	public class PassThroughPostProcess : PostProcessComponent, IFastAccess
	{
		#region FastAccess

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				default:
					base.SetFastValue(token, level, value);
					break;
			}
		}

		#endregion
	}
}
