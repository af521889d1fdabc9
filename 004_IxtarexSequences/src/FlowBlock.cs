namespace Ixtarex.Sequences
{
	/// <summary>
	/// Action block carrying a free-text Description. It also overrides the parameterless Init.
	/// </summary>
	public abstract class FlowBlock : ActionBlock
	{
		private string description;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FlowBlock()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init()
		{
		}

		[BlockProperty]
		public string Description
		{
			get
			{
				return description;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				description = value;
			}
		}
	}
}
