/*
 * Value block for a color, with its R, G, B and A channels and its name shown as block properties.
 * It reports itself as not writable, replacing the ValueBlock default of true. It overrides both
 * Init() from Block and Init(IScriptContext) from ScriptBlock, which are separate methods.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Color", "Value")]
	public class ColorBlock : ValueBlock
	{
		/// <summary>
		/// Backing delegate of the private ColorChanged event.
		/// </summary>
		private EventHandler colorChangedHandler;

		private Connection getConnection;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ColorBlock()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init(IScriptContext context)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ColorBlock_ColorChanged(object sender, System.EventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnColorChanged()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Set(IScriptContext context, object value)
		{
		}

		/// <summary>
		/// Always false for this block, so it counts as read-only.
		/// </summary>
		public override bool CanWrite
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The Order values 3 to 6 place the channels among the block's properties in R, G, B, A
		/// order.
		/// </summary>
		[BlockProperty(Order = 3)]
		public float R
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[BlockProperty(Order = 4)]
		public float G
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[BlockProperty(Order = 5)]
		public float B
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[BlockProperty(Order = 6)]
		public float A
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void GetFormattedColorChannel(float value, out float colorChannel01, out int colorChannel255)
		{
			colorChannel01 = default(float);
			colorChannel255 = default(int);
		}

		/// <summary>
		/// Overridden so that Name carries the BlockProperty attribute on this block.
		/// </summary>
		[BlockProperty]
		public override string Name
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private event EventHandler ColorChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
			}
		}
	}
}
