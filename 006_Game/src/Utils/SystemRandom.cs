using System;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game.Utils
{
	public class SystemRandom : RandomGenerator
	{
		private System.Random rng;

		public SystemRandom() { }

		public SystemRandom(int seed) { }

		public override void Reset() { }
	}
}
