/*
 * All behaviour is inherited from IBLProbeComponent; this type adds only a parameterless
 * constructor and its component attributes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Ixtarex.Engine;
using Ixtarex.Util;

using Color = Ixtarex.Engine.Color;


namespace Ixtarex.Engine
{
	[Component("Graphics/Lighting/IBL Probe (Global)", true)]
	[KeepInHeadlessMode(false)]
	public class IBLGlobalProbeComponent : IBLProbeComponent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IBLGlobalProbeComponent()
		{
		}
	}
}
