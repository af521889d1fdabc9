/*
 * Builds a Gaussian blur kernel and merges neighbouring taps into pairs. Each merged sample, read
 * with bilinear filtering between two pixels, returns their weighted sum. The constructor computes
 * normalized weights for taps from -w to w. It then fills Weights and Offsets with the merged
 * samples and their positions relative to the center tap.
 */
using Ixtarex.Util;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Optimized linear kernel that uses the bilinear filter to sample two pixels at the same time
    /// </summary>
    /// <see cref="https://software.intel.com/en-us/blogs/2014/07/15/an-investigation-of-fast-real-time-gpu-based-image-blur-algorithms"/>
    public class LinearGaussianKernel
    {
        private int kernelSize, sampleCount;
        private float sigma;
        private List<float> weights, offsets;
        private float loss;

        /// <summary>
        /// Protected; other types call the (sigma, size) form below. A sigma of 0 gives non-finite
        /// weights. A negative size leaves no taps, and the final index lookup throws.
        /// </summary>
        protected LinearGaussianKernel(int size, float sigma)
        {
            // Taps run from -w to w, so there are always 2w+1 of them: both size 4 and size 5 give
            // w 2 and five taps.
            int w = size >> 1;

            float r = -w;
            Func<float, float> g = (float x) =>
                1.0f / (float)System.Math.Sqrt(2.0f * System.Math.PI * sigma * sigma) *
                (float)System.Math.Pow(System.Math.E, -(x * x) / (2.0f * sigma * sigma));
            // Evaluates the Gaussian at the diagonal distance sqrt(2)*x, which acts like a
            // Gaussian whose sigma is divided by sqrt(2).
            Func<float, float> g2d = (float x) =>
                g((float)System.Math.Sqrt(x * x + x * x));

            List<float> gaussianWeights = new List<float>();

            float sumWeight = 0.0f;
            while (r <= w)
            {
                float weight = g2d(r);
                gaussianWeights.Add(weight);
                sumWeight += weight;
                r++;

            }

            // Dividing by the sum makes the weights add up to 1, and the merged weights keep that
            // total.
            if (sumWeight > 0.0f)
            {
                for (int i = 0; i < gaussianWeights.Count; ++i)
                {
                    gaussianWeights[i] /= sumWeight;
                }
            }

            List<float> linearWeights = new List<float>();
            List<float> newOffsets = new List<float>();
            // Pairs taps from the left: (-w, -w+1), (-w+2, -w+3) and so on. Each offset is the
            // weight-averaged position, so for w 2 the first sample sits between -2 and -1, closer
            // to -1, whose weight is larger.
            for (int i = 0; i < gaussianWeights.Count - 1; i += 2)
            {
                float
                    w0 = gaussianWeights[i],
                    w1 = gaussianWeights[i + 1], linearWeight = w0 + w1;
                float x = ((i - w) * w0 + (i + 1 - w) * w1) / (w0 + w1);

                linearWeights.Add(linearWeight);
                newOffsets.Add(x);
            }

            // The tap count is odd, so the pairing loop leaves the last tap (+w) out. It is
            // appended here as its own sample at integer offset w, and for w 2 this gives three
            // samples in all.
            if ((kernelSize % 2) == 0)
            {
                linearWeights.Add(gaussianWeights[gaussianWeights.Count - 1]);
                newOffsets.Add(gaussianWeights.Count - 1 - w);
            }

            this.KernelSize = size;
            this.Weights = linearWeights;
            this.Sigma = sigma;
            this.Offsets = newOffsets;
            this.SampleCount = linearWeights.Count;
            // Loss is the normalized weight of the center tap.
            this.Loss = gaussianWeights[w];
        }

        /// <summary>
        /// The form that Bloom calls: sigma first, then the number of taps.
        /// </summary>
        public LinearGaussianKernel(float sigma, int size) : this(size, sigma)
        {
        }

        public int KernelSize
        {
            get => kernelSize;
            private set => this.kernelSize = value;
        }
        public int SampleCount
        {
            get => sampleCount;
            private set => this.sampleCount = value;
        }
        public float Sigma
        {
            get => sigma;
            private set => this.sigma = value;
        }
        public List<float> Weights
        {
            get => weights;
            private set => this.weights = value;
        }
        public List<float> Offsets
        {
            get => offsets;
            private set => this.offsets = value;
        }
        public float Loss
        {
            get => loss;
            private set => this.loss = value;
        }
    }
}
