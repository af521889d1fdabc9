// Stand-in for the device's local hardware identifier, which the phone's OS gives: a desktop has
// none, so it is a value made once per run.
using System;

namespace Game.Online
{
	public static class HardwareLocalIdentifier
	{
		public static long LocalId { get; } = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0) & long.MaxValue;
	}
}
