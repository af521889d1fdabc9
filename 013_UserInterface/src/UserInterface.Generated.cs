/*
 * Exposes eight static Sprite layers shared across the interface, each readable everywhere but
 * assignable only inside this class, with Init taking the Stage, a resize handler and an internal
 * Kill.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
	public class Layers
	{
		/// <summary>
		/// The private setters mean only Init, Stage_StageResized or Kill in this class can replace
		/// these references.
		/// </summary>
		public static Sprite BottomRenderLayer
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public static Sprite ScreenLayer
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public static Sprite TopRenderLayer
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public static Sprite PopupLayer
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public static Sprite TopLayer
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public static Sprite DebugLayer
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public static Sprite PopupStackLayer
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public static Sprite UICover
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Init(Stage stage)
		{
		}

		/// <summary>
		/// Its (object, EventArgs) signature matches the standard EventHandler delegate, so it can
		/// be attached to a stage event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Stage_StageResized(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Internal, so only code in this assembly can call it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Kill()
		{
		}
	}
}
