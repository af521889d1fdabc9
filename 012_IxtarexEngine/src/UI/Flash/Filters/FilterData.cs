using System;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	/// <summary>
	/// A filter as the native player holds it (Filter.NATIVE_STRUCT_SIZE bytes): the filter's id
	/// in the first byte, then twenty floats of its values, in the order its ToByteArray writes
	/// them.
	/// </summary>
	internal struct FilterData
	{
		internal Filter.FilterID dataType;
		internal float float_0;
		internal float float_1;
		internal float float_2;
		internal float float_3;
		internal float float_4;
		internal float float_5;
		internal float float_6;
		internal float float_7;
		internal float float_8;
		internal float float_9;
		internal float float_10;
		internal float float_11;
		internal float float_12;
		internal float float_13;
		internal float float_14;
		internal float float_15;
		internal float float_16;
		internal float float_17;
		internal float float_18;
		internal float float_19;

		/// <summary>
		/// The values as they are written: the id, then each value as four bytes.
		/// </summary>
		internal static byte[] ToByteArray(Filter.FilterID id, params float[] values)
		{
			var bytes = new byte[1 + 20 * sizeof(float)];
			bytes[0] = (byte)id;
			for (int i = 0; i < values.Length && i < 20; i++)
				BitConverter.TryWriteBytes(new Span<byte>(bytes, 1 + i * sizeof(float), sizeof(float)), values[i]);
			return bytes;
		}
	}
}
