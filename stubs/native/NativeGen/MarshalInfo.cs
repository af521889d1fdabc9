// Part of the native stand-in's build-time generator (stubs/native): a [MarshalAs] descriptor of a
// parameter, return value or field, as the metadata stores it.
using System.Reflection.Metadata;

namespace NativeGen
{
	/// <summary>
	/// The unmanaged type a [MarshalAs] names (ECMA-335 NATIVE_TYPE codes), with its SizeConst and
	/// element type where it has them.
	/// </summary>
	sealed class MarshalInfo
	{
		public const byte Bool = 0x02, I1 = 0x03, U1 = 0x04, I2 = 0x05, U2 = 0x06, LPStr = 0x14, LPWStr = 0x15,
			LPTStr = 0x16, ByValTStr = 0x17, ByValArray = 0x1e, VariantBool = 0x25, LPArray = 0x2a, LPUTF8Str = 0x30;

		public byte NativeType;
		public int SizeConst;
		public byte SubType;

		public static MarshalInfo Read(MetadataReader reader, BlobHandle handle)
		{
			if (handle.IsNil)
				return null;
			BlobReader blob = reader.GetBlobReader(handle);
			if (blob.Length == 0)
				return null;
			var info = new MarshalInfo { NativeType = blob.ReadByte() };
			if ((info.NativeType == ByValArray || info.NativeType == ByValTStr) && blob.RemainingBytes > 0)
				info.SizeConst = blob.ReadCompressedInteger();
			if (info.NativeType == ByValArray && blob.RemainingBytes > 0)
				info.SubType = blob.ReadByte();
			return info;
		}

		public bool Is(byte nativeType)
		{
			return NativeType == nativeType;
		}
	}
}
