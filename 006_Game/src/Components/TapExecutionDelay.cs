/*
 * Holds a tap delay flag that can only be set through a write-only property.
 */
namespace Game.Components {
	using Game.DataTables;
	using Ixtarex.Engine;
	using Ixtarex.Aspects;

	public class TapExecutionDelay : Component, IFastAccess {

		private bool isDelaying;

		public bool IsDelaying { set => this.isDelaying = value; }
	}
}
