/*
 * Scroll controller for a collection shown in an interactive area. It holds the scroll settings
 * (stretch length, snap speed, snap-to-position, momentum window), the current position, the
 * center index and a current state object. ICollectionControllerContext lets state objects read
 * the position and mouse, write the position back, change state and request a displacement update,
 * while those setters stay private on the public surface. Outside code drives it through Update
 * with a per-frame time and through JumpTo, ScrollTo and ScrollToFloat. Listeners attach through
 * OnValueChanged, which carries an int, and StateChanged, which carries the state.
 */
#region
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;
using Game.Scripts;
using System.Diagnostics;
#endregion
namespace UserInterface
{
	#region Controller
	public sealed class CollectionController : ICollectionControllerContext, IDisposable
	{
		/// <summary>
		/// Read-only field, so it can only be assigned in the constructor.
		/// </summary>
		public readonly float EntriesPerScreen;

		public float StretchLength { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public float SnapSpeed { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public bool SnapToPosition { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public int DraggingMomentumWindow { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Outside code can only read Position; writes come from inside the class or through the
		/// context interface.
		/// </summary>
		public float Position { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
        public float ViewRatio { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public float PositionRatio { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Mouse Mouse { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

        /// <summary>
        /// Explicit interface member, so a holder of the controller typed as
        /// ICollectionControllerContext can set Position even though the public setter is private.
        /// </summary>
        float ICollectionControllerContext.Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => Position;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => Position = value;
		}

		/// <summary>
		/// Through the context the mouse is read-only; only the class itself can replace it.
		/// </summary>
		Mouse ICollectionControllerContext.Mouse { [MethodImpl(MethodImplOptions.NoInlining)] get => Mouse; }

		readonly InteractiveObject area;
		readonly Stage areaStage;

		/// <summary>
		/// The only non-readonly reference field besides the state, so it can be reassigned after
		/// construction.
		/// </summary>
		GameObject collectionRoot;

		int centerIndex;
		ICollectionControllerState state;

		float displacement;
        bool disposed;
		/// <summary>
		/// CenterIndex and State wrap plain fields, so reads go straight to the field and writes
		/// stay private to the class.
		/// </summary>
		public int CenterIndex { get => centerIndex; [MethodImpl(MethodImplOptions.NoInlining)] private set => centerIndex = value; }
		public ICollectionControllerState State { get => state; [MethodImpl(MethodImplOptions.NoInlining)] private set => state = value; }

		/// <summary>
		/// Backing delegates for the custom event accessors below; the attribute hides them from
		/// debugger variable views.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] Action<int> OnValueChangedAction;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] Action<ICollectionControllerState> OnStateChangedAction;

		/// <summary>
		/// The add and remove accessors combine and remove handlers on OnValueChangedAction with +=
		/// and -=; removing a handler that was never added leaves the delegate unchanged.
		/// </summary>
		public event Action<int> OnValueChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add => OnValueChangedAction += value;

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove => OnValueChangedAction -= value;
		}

		public event Action<ICollectionControllerState> StateChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add => OnStateChangedAction += value;

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove => OnStateChangedAction -= value;
		}

		/// <summary>
		/// When appliedScaleOnRoot is omitted, it defaults to 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CollectionController(InteractiveObject area, ICollectionManager collectionSelector, float appliedScaleOnRoot = 1)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnableScrolling(bool enable)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ListenArea(bool listen)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ListenAreaStage(bool listen)
		{
		}

		/// <summary>
		/// Reachable only through an ICollectionControllerContext reference, not on the class's
		/// public surface.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollectionControllerContext.ChangeState(ICollectionControllerState newState)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollectionControllerContext.UpdateDisplacement()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(Time deltaTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void JumpTo(float position)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScrollTo(int centerIndex)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScrollToFloat(float centerIndex)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TouchBegin(object sender, TouchEventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TouchMove(object sender, TouchEventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TouchEnd(object sender, TouchEventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void MouseScroll(object sender, EventArgs e)
		{
		}
	}
	#endregion
}
