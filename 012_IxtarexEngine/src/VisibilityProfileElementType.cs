/*
 * What a visibility profile counts: objects, draw calls or polygons.
 */
using System;

namespace Ixtarex.Engine
{
	public enum VisibilityProfileElementType
	{
		Object,
		DrawCall,
		Polygon
	}
}
