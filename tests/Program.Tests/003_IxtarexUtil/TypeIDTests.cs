/*
 * Checks the type registry in Ixtarex.Util directly, with no engine running. Registering the test
 * assembly gives its serializable payload and its packet distinct ids, each mapping back to its
 * own type, and also makes the packet's type hash resolve. Unsupported generic and array types
 * throw. A type that was never registered reads as TypeID.Null.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	[Serializable]
	public class TypeIDTestPayload
	{
		public int Count;
	}

	[Serializable, Packet]
	public class TypeIDTestPacket : Packet
	{
		public TypeIDTestPayload Payload;
	}

	public class TypeIDTests
	{
		[Fact]
		public void EnableAssemblyRegistersItsTypesAndPackets()
		{
			TypeID.EnableAssembly(typeof(TypeIDTestPacket).Assembly);

			var packet = TypeID.FromType(typeof(TypeIDTestPacket));
			var payload = TypeID.FromType(typeof(TypeIDTestPayload));
			Assert.NotEqual(TypeID.Null, packet);
			Assert.NotEqual(packet, payload);
			Assert.Equal(typeof(TypeIDTestPacket), packet.ToType());
			Assert.Equal(typeof(TypeIDTestPayload), payload.ToType());
			Assert.Equal(typeof(TypeIDTestPacket), Packet.TypeHashToType(Packet.TypeToTypeHash(typeof(TypeIDTestPacket), false)));
			// TypeIDTests is not a packet, so its hash resolves to no type even after its assembly
			// is registered.
			Assert.Null(Packet.TypeHashToType(Packet.TypeToTypeHash(typeof(TypeIDTests), false)));
		}

		[Fact]
		public void EnableTypeRejectsUnsupportedTypes()
		{
			Assert.Throws<Exception>(() => TypeID.EnableType(typeof(List<int>)));
			Assert.Throws<Exception>(() => TypeID.EnableType(typeof(int[])));
			// TypeIDTests carries no [Serializable], and it reads as TypeID.Null whichever test in
			// this class runs first.
			Assert.Equal(TypeID.Null, TypeID.FromType(typeof(TypeIDTests)));
		}

		[Fact]
		public void EnableTypeRegistersANewTypeWithoutItsDependencies()
		{
			// A type outside this assembly, so EnableAssembly's test has not registered it.
			TypeID.EnableType(typeof(Version), false);

			Assert.Equal(typeof(Version), TypeID.FromType(typeof(Version)).ToType());
		}
	}
}
