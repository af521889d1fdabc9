/*
 * A RandomGenerator backed by System.Random, seeded with Environment.TickCount unless a seed is
 * given; the seed also goes to the base. Reset rebuilds the generator from seed. Integer ranges
 * keep System.Random's exclusive upper bound. Float ranges scale NextDouble, so Range(2f, 5f) is 2
 * + NextDouble()*3, and Range(max) starts from 0.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game.Utils
{
	public class SystemRandom : RandomGenerator
	{
		private System.Random rng;

		public SystemRandom() : this(Environment.TickCount) { }

		public SystemRandom(int seed) : base(seed)
		{
			rng = new System.Random(seed);
		}

		public override int Next() => rng.Next();

		public override double NextDouble() => rng.NextDouble();

		public override int Range(int minValue, int maxValue) => rng.Next(minValue, maxValue);

		public override int Range(int maxValue) => rng.Next(maxValue);

		public override float Range(float minValue, float maxValue) => minValue + (float)rng.NextDouble() * (maxValue - minValue);

		public override float Range(float maxValue) => Range(0f, maxValue);

		/// <summary>
		/// Starts the sequence again from the seed, so the same draws repeat.
		/// </summary>
		public override void Reset()
		{
			rng = new System.Random(seed);
		}
	}
}
