/*
 * Turns the rows of a table into named physics materials. Each material is registered with the
 * shared PhysicsData instance, and the row named "default" is kept aside as the default material.
 * Once every row is in place, listeners are notified through OnMaterialsLoaded. KnownMaterials
 * lists the ids from the most recent refresh.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using PhysicsBox2D.Script;

namespace Ixtarex.Engine
{
[Component("Physics/PhysicsMaterialLibrary", false)]
class PhysicsMaterialLibrary : TableComponent
{
	/// <summary>
	/// One table row, holding an id and the bounciness and friction that are copied into a new
	/// PhysicsMaterial on refresh.
	/// </summary>
	public class MaterialEntry : TableLoader.GenericElement<string>
	{		
		private String id;
		private float bounciness;
		private float friction;
		
		public String Id { get { return id; } [MethodImpl(MethodImplOptions.NoInlining)] set { id = value; } } 
		public float Bounciness { get { return bounciness; } [MethodImpl(MethodImplOptions.NoInlining)] set { bounciness = value; } }
		public float Friction { get { return friction; } [MethodImpl(MethodImplOptions.NoInlining)] set { friction = value; } }
		
		[Preserve]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MaterialEntry () {}
	} 
	
	public const String defaultMaterialName = "default";
	public PhysicsMaterial defaultMaterial;
	
	private Dictionary<string, PhysicsMaterial> materialDatabase;
	private Action materialsLoadedHandler;
	
	public event Action OnMaterialsLoaded { [MethodImpl(MethodImplOptions.NoInlining)] add { materialsLoadedHandler += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { materialsLoadedHandler -= value; } }
	
	/// <summary>
	/// Yields the ids lazily from materialDatabase, which stays null until OnTableRefreshed has
	/// run, so enumerate this only after the first refresh.
	/// </summary>
	public IEnumerable<String> KnownMaterials {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			foreach (String name in materialDatabase.Keys)
				yield return name;
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public PhysicsMaterialLibrary () {}
	
	/// <summary>
	/// The table's rows become the known materials, which the colliders then find by name; the
	/// row named "default" is also the default material.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnTableRefreshed ()
	{
		// A new dictionary on each refresh, so materials removed from the table drop out of
		// KnownMaterials. defaultMaterial is not reset, so with no "default" row it keeps its
		// earlier value.
		materialDatabase = new Dictionary<string, PhysicsMaterial>();
		foreach (MaterialEntry entry in Refresh<Dictionary<string, MaterialEntry>, MaterialEntry>().Values)
		{
			PhysicsMaterial material = new PhysicsMaterial { bounciness = entry.Bounciness, friction = entry.Friction };
			// Indexer assignment rather than Add, so a repeated id replaces the earlier material
			// here instead of throwing.
			materialDatabase[entry.Id] = material;
			PhysicsData.instance.AddPhysicsMaterial(entry.Id, material);
			if (entry.Id == defaultMaterialName)
				defaultMaterial = material;
		}
		// Raised only after the whole loop, so handlers see every material and the default already
		// set.
		if (materialsLoadedHandler != null)
			materialsLoadedHandler();
	}
}
}
