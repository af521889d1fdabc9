using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components
{
	public class DottedLine : Component, IFastAccess
	{
		private uint dotCount;
		private readonly float positionOffsetX;
		private readonly float worldPositionZ;

		public uint DotCount
		{
			set
			{
				// With no mesh the value is always stored, so it still applies once a mesh exists.
				// With a mesh, an unchanged count does nothing.
				if(this.Mesh != null && this.dotCount == value)
				{
					return;
				}
				this.dotCount = value;
				this.UpdateTransform();
			}
		}

		private GameObject Mesh
		{
			get;
		}

		/// <summary>
		/// The belt the line runs along; the line's dots go the belt's way, or the other way when
		/// shown reversed, starting at the direction offset (0 to 1).
		/// </summary>
		public ConveyorBeltComponent ConveyorBelt { set; private get; }

		public bool ShowInReversedOrder { set; private get; }

		public float DirectionOffset { set; private get; }

		/// <summary>
		/// The object of the line's dots.
		/// </summary>
		public GameObject EdgeObject { get { return this.Mesh; } }

		public override void OnActivate()
		{
			if(this.Mesh != null)
			{
				this.UpdateTransform();
			}
			else
			{
				this.LogMissingMeshWarning();
			}
		}

		private void UpdateTransform()
		{
			if(!(this.Mesh == null) && !(this.GameObject == null))
			{
				// Only X is offset. Z is pinned to a fixed world depth whatever the object's own
				// Z.
				this.Mesh.WorldPosition = new Vector3(this.GameObject.WorldPosition.X + this.positionOffsetX, this.GameObject.WorldPosition.Y, this.worldPositionZ);
			}
		}

		private void LogMissingMeshWarning()
		{
			Ixtarex.Logs.Log.Warning(nameof(DottedLine), "Missing reference: Mesh");
		}

		public DottedLine()
		{
		}
	}
}
