using System;

namespace Ixtarex.Engine
{
	public partial struct TechniqueMapRule : System.IEquatable<TechniqueMapRule>
	{
		/// <summary>
		/// Public mutable fields; copies of this struct do not share later changes.
		/// </summary>
		public int      Group;
		public string   Renderer;
		public string   SourceTechnique;
		public string   TargetTechnique;
	}
}
