using System;
using System.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The placement of a <see cref="GameObject"/>: its position, rotation and scale, locally and in
	/// the world, and its place in the tree. A view over the object's own transform (the object
	/// keeps the values), got through <see cref="GameObject.Transform"/>.
	/// </summary>
	public class Transform
	{
		private readonly GameObject owner;

		/// <summary>
		/// Yaw, pitch and roll that a <see cref="YPRComponent"/> writes and applies as the local rotation.
		/// </summary>
		public Angle LocalRotationXDegree;
		public Angle LocalRotationYDegree;
		public Angle LocalRotationZDegree;

		internal Transform(GameObject owner)
		{
			this.owner = owner;
		}

		public GameObject GameObject { get { return this.owner; } }

		#region Position, rotation and scale

		/// <summary>
		/// The position in the world.
		/// </summary>
		public Vector3 Position { get { return this.owner.WorldPosition; } set { this.owner.WorldPosition = value; } }

		public Vector3 WorldPosition { get { return this.owner.WorldPosition; } set { this.owner.WorldPosition = value; } }

		public Vector3 WorldLocation { get { return this.owner.WorldPosition; } }

		public Vector3 LocalPosition { get { return this.owner.LocalPosition; } set { this.owner.LocalPosition = value; } }

		public Quaternion Rotation { get { return this.owner.WorldRotation; } set { this.owner.WorldRotation = value; } }

		/// <summary>
		/// The placement as one value, to copy from one object to another: position, rotation and
		/// local scale.
		/// </summary>
		public (Vector3 Position, Quaternion Rotation, Vector3 LocalScale) SerializableTransformation
		{
			get { return (Position, Rotation, LocalScale); }
			set { Position = value.Position; Rotation = value.Rotation; LocalScale = value.LocalScale; }
		}

		public Quaternion LocalRotation { get { return this.owner.LocalRotation; } set { this.owner.LocalRotation = value; } }

		public Vector3 LocalScale { get { return this.owner.LocalScale; } set { this.owner.LocalScale = value; } }

		/// <summary>
		/// The scale in the world: the local scale times the parents' scales.
		/// </summary>
		public Vector3 Scale { get { return this.owner.WorldScale; } }

		public Vector3 Forward { get { return this.owner.WorldRotation * Vector3.Forward; } }

		public Vector3 Up { get { return this.owner.WorldRotation * Vector3.Up; } }

		public Vector3 Right { get { return this.owner.WorldRotation * Vector3.Right; } }

		public void SetPosition(Vector3 position, bool world = true)
		{
			if (world)
				this.owner.WorldPosition = position;
			else
				this.owner.LocalPosition = position;
		}

		public void SetLocalPosition(Vector3 position)
		{
			this.owner.LocalPosition = position;
		}

		/// <summary>
		/// Puts the object at its parent's origin, unrotated and unscaled.
		/// </summary>
		public void SetIdentity()
		{
			this.owner.LocalPosition = Vector3.Zero;
			this.owner.LocalRotation = Quaternion.Identity;
			this.owner.LocalScale = Vector3.One;
		}

		/// <summary>
		/// Moves the object by the offset, in world space.
		/// </summary>
		public void Translate(Vector3 offset)
		{
			this.owner.WorldPosition = this.owner.WorldPosition + offset;
		}

		#endregion

		#region Tree

		public Transform Parent
		{
			get { return this.owner.Parent?.Transform; }
			set { this.SetParent(value, true); }
		}

		public int ChildCount { get { return this.owner.Children.Count; } }

		public Transform GetChild(int index)
		{
			return this.owner.Children[index].Transform;
		}

		/// <summary>
		/// The child at the path (names separated by '/'), or null.
		/// </summary>
		public Transform Find(string path)
		{
			return this.owner.Find(path)?.Transform;
		}

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			this.SetParent(parent?.owner, worldPositionStays);
		}

		/// <summary>
		/// Moves the object under another transform (or, given null, to no parent), keeping its
		/// place in the world.
		/// </summary>
		public void SetParent(Transform parent)
		{
			this.SetParent(parent, true);
		}

		/// <summary>
		/// Moves the object under another parent (or to no parent). With worldPositionStays the
		/// object keeps its place in the world; otherwise it keeps its local values.
		/// </summary>
		public void SetParent(GameObject parent, bool worldPositionStays = true)
		{
			var position = this.owner.WorldPosition;
			var rotation = this.owner.WorldRotation;
			this.owner.Parent = parent;
			if (worldPositionStays)
			{
				this.owner.WorldPosition = position;
				this.owner.WorldRotation = rotation;
			}
		}

		public T GetComponent<T>() where T : class
		{
			return this.owner.GetComponent<T>();
		}

		public T GetComponentInParent<T>() where T : class
		{
			return this.owner.GetComponentInParent<T>();
		}

		#endregion

		#region Lower-case names the callers use

		public GameObject gameObject { get { return this.owner; } }

		public Vector3 position { get { return this.Position; } set { this.Position = value; } }

		public Vector3 localPosition { get { return this.LocalPosition; } set { this.LocalPosition = value; } }

		public Quaternion rotation { get { return this.Rotation; } set { this.Rotation = value; } }

		public Quaternion localRotation { get { return this.LocalRotation; } set { this.LocalRotation = value; } }

		public Vector3 localScale { get { return this.LocalScale; } set { this.LocalScale = value; } }

		public Vector3 right { get { return this.Right; } }

		public Transform parent { get { return this.Parent; } set { this.Parent = value; } }

		public int childCount { get { return this.ChildCount; } }

		#endregion

		/// <summary>
		/// Puts the child's object under this transform's object.
		/// </summary>
		public void AddChild(Transform child)
		{
			this.GameObject.AddChild(child.GameObject);
		}
	}
}
