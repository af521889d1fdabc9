/*
 * Exposes a set of materials, lets one be replaced by name, and raises an event when the set
 * changes.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public interface IMaterialProvider
	{
		IEnumerable<Material> Materials { get; }
		void OverrideMaterial(string name, Material material, bool keepOriginalParameters);

		event EventHandler OnMaterialsChanged;
	}
}
