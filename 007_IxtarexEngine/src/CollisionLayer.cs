namespace Ixtarex.Engine
{
	/// <summary>
	/// The layer a collider sits on. The native side takes it as its int value, and the legacy
	/// colliders set it from the numeric suffix of a layer name ("Ground_3" is layer 3).
	/// </summary>
	public enum CollisionLayer
	{
		WARRIOR,
		ENEMIES,
		BACKGROUND,
		COLLECTABLE,
		SENSOR,
	}
}
