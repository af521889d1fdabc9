using System;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game.Animation.FlyerAnimator.Movement
{
    /// <summary>
    /// Flyer paths bent by gradient (Perlin) noise.
    /// </summary>
    public static class PathsPerlin
    {
        /// <summary>
        /// The noise, between -1 and 1, at the point (x, y, z) of a lattice of the cell sizes given.
        /// </summary>
        public static float GetPerlinValue(float gridX, float gridY, float gridZ, float x, float y, float z)
        {
            x /= gridX; y /= gridY; z /= gridZ;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y), z0 = (int)Math.Floor(z);
            float fx = x - x0, fy = y - y0, fz = z - z0;
            float u = Fade(fx), v = Fade(fy), w = Fade(fz);

            float Corner(int i, int j, int k) => Gradient(x0 + i, y0 + j, z0 + k, fx - i, fy - j, fz - k);
            float Lerp(float a, float b, float t) => a + t * (b - a);

            return Lerp(
                Lerp(Lerp(Corner(0, 0, 0), Corner(1, 0, 0), u), Lerp(Corner(0, 1, 0), Corner(1, 1, 0), u), v),
                Lerp(Lerp(Corner(0, 0, 1), Corner(1, 0, 1), u), Lerp(Corner(0, 1, 1), Corner(1, 1, 1), u), v),
                w);
        }

        /// <summary>
        /// How many lattice cells a linear path of the place runs across.
        /// </summary>
        public static int GetLinearPositionsNumber(TName placeNamePath)
        {
            return (int)Math.Max(1, Math.Round(1 / Constants.GridX));
        }

        /// <summary>
        /// The point at t (0 to 1) on the straight way from start to end, lifted by the noise along
        /// the path's run through the lattice.
        /// </summary>
        public static Vector3 GetPositionOnPath(LinearMovementParameters parameters, Vector3 start, Vector3 end, float t)
        {
            float lift = GetPerlinValue(parameters.GridX, parameters.GridY, parameters.GridZ,
                parameters.StartPosition + t * (parameters.EndPosition - parameters.StartPosition), parameters.YPositionAux, parameters.ZPositionAux);
            return Vector3.Lerp(start, end, t) + new Vector3(0, lift, 0);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

        /// <summary>
        /// The dot product of the corner's pseudo-random gradient (one of the twelve cube edges)
        /// with the offset from the corner.
        /// </summary>
        private static float Gradient(int x, int y, int z, float dx, float dy, float dz)
        {
            int hash = unchecked(x * 73856093 ^ y * 19349663 ^ z * 83492791);
            hash = unchecked((hash ^ (hash >> 13)) * 1274126177);
            switch ((hash >> 16 & 0x7fff) % 12)
            {
                case 0: return dx + dy;
                case 1: return -dx + dy;
                case 2: return dx - dy;
                case 3: return -dx - dy;
                case 4: return dx + dz;
                case 5: return -dx + dz;
                case 6: return dx - dz;
                case 7: return -dx - dz;
                case 8: return dy + dz;
                case 9: return -dy + dz;
                case 10: return dy - dz;
                default: return -dy - dz;
            }
        }
    }
}
