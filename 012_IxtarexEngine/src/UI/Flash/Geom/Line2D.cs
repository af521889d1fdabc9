/*
 * Declares a line struct in the Flash geometry layer that takes part in IFastAccess. It can be
 * built from two points or from four coordinates, has write-only properties for its ends, x and y
 * extents, angle and magnitude, and offers rotation to a given end coordinate and copying from
 * another line.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	[FastAccess]
	public struct Line2D : IFastAccess
	{
		public Vector2 Start
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Vector2 End
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Dx
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Dy
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Angle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Magnitude
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Line2D(Vector2 start, Vector2 end)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Line2D(float beginX = 0f, float beginY = 0f, float endX = 0f, float endY = 0f)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RotateToEndX(float x, bool yUp = false)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RotateToEndY(float y, bool xLeft = false)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Copy(Line2D uiVector)
		{
		}

		/// <summary>
		/// This is an explicit implementation, so it can be reached only through an IFastAccess
		/// reference, and that reference boxes the struct.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
