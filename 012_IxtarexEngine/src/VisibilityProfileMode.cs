/*
 * Visibility profile modes: efficiency, range or normalized.
 */
using System;

namespace Ixtarex.Engine
{
	public enum VisibilityProfileMode
	{
		Efficiency,
		Range,
		Normalized
	}
}
