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

		/// <summary>
		/// Rules are equal when all four fields are; the technique names compare by ordinal.
		/// </summary>
		public bool Equals(TechniqueMapRule other)
		{
			return Group == other.Group && Renderer == other.Renderer
				&& SourceTechnique == other.SourceTechnique && TargetTechnique == other.TargetTechnique;
		}
	}
}
