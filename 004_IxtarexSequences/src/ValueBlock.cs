/*
 * Abstract base for blocks that hold a value, with a Scope block property and overridable Set,
 * CanWrite and DataType.
 */
using System;

namespace Ixtarex.Sequences
{
	public abstract class ValueBlock : ScriptBlock
	{
		/// <summary>
		/// Explicit values 0 and 1 keep the numbers fixed if the members are reordered.
		/// </summary>
		public enum ScopeEnum : int
		{
			Private = 0,
			Public = 1,
		}

		private ScopeEnum scope;

		[BlockProperty]
		public ScopeEnum Scope
		{
			get
			{
				return scope;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				scope = value;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void Set(IScriptContext context, object value)
		{
		}

		/// <summary>
		/// True by default; ColorBlock overrides it to false.
		/// </summary>
		public virtual bool CanWrite
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Null by default; ConstantBlock and EnumBlock override it and also give null.
		/// </summary>
		public virtual Type DataType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected ValueBlock()
		{
		}
	}
}
