// Part of the native stand-in's build-time generator (stubs/native): a C type as the stand-in's C
// code declares it, with the size and alignment the C compiler gives it on a 64-bit machine.
namespace NativeGen
{
	/// <summary>
	/// A C type: its declaration text and layout, and what the stand-in may do with a value of it
	/// (copy it, keep a string, keep a pointer).
	/// </summary>
	sealed class CType
	{
		public enum Kinds { Void, Scalar, Pointer, String, Struct }

		public Kinds Kind;
		public string Name;
		public int Size;
		public int Align;

		public CType(Kinds kind, string name, int size, int align)
		{
			Kind = kind;
			Name = name;
			Size = size;
			Align = align;
		}

		public static readonly CType Void = new CType(Kinds.Void, "void", 0, 1);
		public static readonly CType Ptr = new CType(Kinds.Pointer, "void*", 8, 8);
		public static readonly CType CString = new CType(Kinds.String, "char*", 8, 8);

		public static CType Scalar(string name, int size)
		{
			return new CType(Kinds.Scalar, name, size, size);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
