/*
 * A float-valued ActionProgress whose only constructor passes its action straight to the base
 * class.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using glitch.ps3;
using global::Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class ChildProgress : ActionProgress<float>
	{
		public ChildProgress(System.Action<float> action) : base(action)
		{
		}
	}
}
