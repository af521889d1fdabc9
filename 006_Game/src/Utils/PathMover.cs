/*
 * An internal type built from a list of Vector3 points, with a Length only it can set.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Utils
{
	internal class PathMover
	{
		public float Length { get; private set; }

		public PathMover(List<Vector3> points) { }
	}
}
