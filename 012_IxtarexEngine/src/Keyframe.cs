namespace Ixtarex.Engine
{
	/// <summary>
	/// A keyframe of an animation track: a value at a time.
	/// </summary>
	public class Keyframe
	{
		public Keyframe(float time, float value)
		{
			this.Time = time;
			this.Value = value;
		}

		public float Time { get; set; }

		public float Value { get; set; }
	}
}
