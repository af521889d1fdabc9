/*
 * Base of the feature extractors: Extract runs the subclass's ExtractFeature, which stores its
 * result in Features, and FeatureToString gives the text form.
 */
using System.IO;
using Game.Components;
using Game.Scripts;

namespace Game.AI.Extractors
{
    internal abstract class FeatureExtractor
    {
        protected abstract void ExtractFeature();

        protected abstract string FeatureToString();

        private StreamWriter featureWriter;

        public float[] Features { get; protected set; }

        protected FeatureExtractor(string groupName)
        {
        }

        public void Extract()
        {
            ExtractFeature();
        }

        internal void Dispose()
        {
            // Null-conditional, so Dispose does nothing while no writer is set.
            featureWriter?.Dispose();
        }
    }
}
