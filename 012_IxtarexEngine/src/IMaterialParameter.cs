/*
 * Declares one typed value slot of a material. SetValue overloads write an int, float, vector,
 * color, texture, matrix or array, and SetValueTexture takes a native pointer. Matching getters
 * read the value back, and GetValueType reports which type it holds.
 */
using System;

namespace Ixtarex.Engine
{
	public interface IMaterialParameter
	{
		void SetValue(int value);
		void SetValue(float value);
		void SetValue(Vector2 value);
		void SetValue(Vector3 value);
		void SetValue(Vector4 value);
		void SetValue(Color value);
		void SetValue(Color32 value);
		void SetValue(Texture value);
		void SetValue(int[] value);
		void SetValue(float[] value);
		void SetValue(Matrix4 value);
		void SetValue(Matrix4[] value);
		void SetValueTexture(IntPtr value);

		int GetInt();
		float GetFloat();
		Matrix4 GetMatrix4();
		Texture GetTexture();

		int[] GetIntArray();
		float[] GetFloatArray();
		/// <summary>
		/// Element count for the array getters; the two index getters each read one element of the
		/// int or float array.
		/// </summary>
		int GetArraySize();
		int GetValueIntArrayIndex(int index);
		float GetValueFloatArrayIndex(int index);

		Type GetValueType();

		bool IsValid { get; }
		bool IsGlobal { get; }

		string GetMetadata(string key);
	}
}
