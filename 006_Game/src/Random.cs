using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Util;

namespace Game
{
    public abstract class RandomGenerator
    {
        protected int seed;

        /// <summary>
        /// The seed the generator's sequence starts from.
        /// </summary>
        public int Seed => seed;

        public abstract int Next();

        public abstract double NextDouble();

        public abstract int Range(int minValue, int maxValue);

        public abstract int Range(int maxValue);

        public abstract float Range(float minValue, float maxValue);

        public abstract float Range(float maxValue);

        public abstract void Reset();

        protected RandomGenerator()
        {
        }

        protected RandomGenerator(int seed)
        {
            this.seed = seed;
        }
    }

    public static class Random
    {
        static Dictionary<RandomType, RandomGenerator> dict;

        /// <summary>
        /// The map is created on first use. A second Init for the same type replaces the generator.
        /// </summary>
        public static void Init(RandomType type, RandomGenerator rng)
        {
            if (dict == null) dict = new Dictionary<RandomType, RandomGenerator>();
            dict[type] = rng;
        }

        /// <summary>
        /// Needs an earlier Init for this type. ?. only skips a generator stored as null.
        /// </summary>
        public static void Reset(RandomType type = RandomType.Default) => dict[type]?.Reset();

        /// <summary>
        /// The seed of the default generator.
        /// </summary>
        public static int Seed => Generator(RandomType.Default).Seed;

        /// <summary>
        /// A draw in [minValue, maxValue) from the type's generator.
        /// </summary>
        public static int Range(int minValue, int maxValue, RandomType type = RandomType.Default) => Generator(type).Range(minValue, maxValue);

        public static float Range(float minValue, float maxValue, RandomType type = RandomType.Default) => Generator(type).Range(minValue, maxValue);

        /// <summary>
        /// A type that no Init has given a generator draws from a time-seeded SystemRandom.
        /// </summary>
        static RandomGenerator Generator(RandomType type)
        {
            if (dict == null) dict = new Dictionary<RandomType, RandomGenerator>();
            if (!dict.TryGetValue(type, out var rng) || rng == null) dict[type] = rng = new Game.Utils.SystemRandom();
            return rng;
        }
    }
}
