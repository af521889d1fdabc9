using System.Collections.Generic;
using System.Linq;

namespace Game.AI.Extractors
{
    internal static class FeatureExtensions
    {
        /// <summary>
        /// The values as they are, padded with zeros up to count when there are fewer.
        /// </summary>
        public static float[] InjectAsIsOrPad(this IEnumerable<float> values, int count)
        {
            var features = values.ToList();
            while (features.Count < count) features.Add(0f);
            return features.ToArray();
        }
    }
}
