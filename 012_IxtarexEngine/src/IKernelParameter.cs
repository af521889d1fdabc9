using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One parameter of a procedural (PS3) kernel: a value of one of the shader types, a sampler
	/// or a texture.
	/// </summary>
	public interface IKernelParameter
	{
		void SetValue(int value);
		void SetValue(float value);
		void SetValue(Vector2 value);
		void SetValue(Vector3 value);
		void SetValue(Vector4 value);
		void SetValue(Matrix4 value);
		void SetValue(Color value);
		void SetValue(Color32 value);
		void SetValue(PS3Sampler value);
		void SetValue(Texture value);
		void SetValue(int[] value);
		void SetValue(float[] value);
		void SetValue(Vector2[] value);
		void SetValue(Vector3[] value);
		void SetValue(Vector4[] value);
		void SetValue(Matrix4[] value);
		void SetValueTexture(IntPtr value);
		void SetValue(glitch.core.IReference value);

		bool IsValid { get; }
		bool IsGlobal { get; }
	}
}
