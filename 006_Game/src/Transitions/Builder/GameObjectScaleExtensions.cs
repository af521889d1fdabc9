using Ixtarex.Engine;

namespace Game.Transitions.Builder
{
	/// <summary>
	/// The x and y of a game object's local scale, read and set one at a time (the scale builder
	/// works on them).
	/// </summary>
	public static class GameObjectScaleExtensions
	{
		extension(GameObject gameObject)
		{
			public float xScale
			{
				get => gameObject.LocalScale.X;
				set { Vector3 scale = gameObject.LocalScale; scale.X = value; gameObject.LocalScale = scale; }
			}

			public float yScale
			{
				get => gameObject.LocalScale.Y;
				set { Vector3 scale = gameObject.LocalScale; scale.Y = value; gameObject.LocalScale = scale; }
			}
		}
	}
}
