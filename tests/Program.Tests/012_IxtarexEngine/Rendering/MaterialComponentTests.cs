/*
 * Checks that a MaterialComponent keeps shader parameters, puts them on the material it loads, and
 * passes that material to the meshes of its object. Native calls are redirected one entry point at
 * a time through StandInOverrides to static unmanaged callbacks, and each redirect is undone in a
 * finally block. The fade tests read _BlinkFade back from the material.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// A material component keeps the shader parameters set on it (a tile's tint) and gives them
	/// to its material, and hands that material to the meshes of its object.
	/// </summary>
	public unsafe class MaterialComponentTests
	{
		/// <summary>
		/// Records each material passed to OverrideMaterial, ignoring the name and the flag, so
		/// Overrides shows what the component handed over and how often.
		/// </summary>
		class Mesh : Component, IMaterialProvider
		{
			public readonly List<Material> Overrides = new List<Material>();
			public IEnumerable<Material> Materials { get { return Overrides; } }
			public void OverrideMaterial(string name, Material material, bool keepOriginalParameters) { Overrides.Add(material); }
			public event EventHandler OnMaterialsChanged { add { } remove { } }
		}

		/// <summary>
		/// xUnit makes a new instance for each test, so this mapping runs before every test.
		/// </summary>
		public MaterialComponentTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void AShaderParameterSetBeforeTheFileIsReadReachesTheMaterialAndTheMeshesGetIt()
		{
			var tile = new GameObject("tile");
			var mesh = tile.AddComponent<Mesh>();
			var component = tile.AddComponent<MaterialComponent>();
			var tint = new Color(0.5f, 0.25f, 1f);

			component.AddShaderParam("_Color", tint);
			// No material exists until FileName is set, so the component must keep the tint until
			// then.
			Assert.Null(component.Material);
			component.FileName = "tile.bdae";

			Assert.Equal(tint, component.Material.Parameters["_Color"].Value);
			Assert.Equal(new[] { component.Material }, mesh.Overrides);
		}

		/// <summary>
		/// Static because an UnmanagedCallersOnly method cannot capture locals; MaterialCount
		/// answers 2 only for this mesh.
		/// </summary>
		static IntPtr meshWithTwoParts;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int MaterialCount(IntPtr mesh) { return mesh == meshWithTwoParts ? 2 : 0; }

		[Fact]
		public void TheMaterialReplacesEveryMaterialOfTheNativeMesh()
		{
			var tile = new GameObject("tile");
			var mesh = tile.AddComponent<MeshComponent>();
			meshWithTwoParts = ((INativeReference)mesh).Self;
			var component = tile.AddComponent<MaterialComponent>();
			// Cleared in finally so the count override never outlives the assignment below.
			StandInOverrides.Set("MeshComponent_GetMaterialCount_private", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int>)&MaterialCount);
			try
			{
				component.Material = new Material();
			}
			finally
			{
				StandInOverrides.Set("MeshComponent_GetMaterialCount_private", IntPtr.Zero);
			}

			// The native mesh keeps the material of each of its parts.
			Assert.NotEqual(IntPtr.Zero, component.Material.Handle);
			var getMaterial = (delegate* unmanaged[Cdecl]<IntPtr, int, IntPtr>)NativeLibrary.GetExport(
				NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, Stubs.NativeStandIn.FileName)), "MeshComponent_GetMaterial_private");
			// Both parts that the overridden count reported are read back.
			Assert.Equal(component.Material.Handle, getMaterial(meshWithTwoParts, 0));
			Assert.Equal(component.Material.Handle, getMaterial(meshWithTwoParts, 1));
			Assert.Equal(new[] { component.Material, component.Material }, mesh.Materials);
		}

		[Fact]
		public void AShaderParameterSetLaterReplacesTheKeptValueOnTheMaterial()
		{
			var component = new GameObject("tile").AddComponent<MaterialComponent>();
			component.FileName = "tile.bdae";
			component.AddShaderParam("_Color", new Color(1f, 1f, 1f));

			// A Vector3 after a Color under the same name replaces the kept value.
			component.AddShaderParam("_Color", new Vector3(0.3f, 0.3f, 0.3f));

			Assert.Equal(new Vector3(0.3f, 0.3f, 0.3f), component.Material.Parameters["_Color"].Value);
		}

		[Fact]
		public void AFadeReachesTheBlinkFadeConstantOfTheMaterialsBelowIt()
		{
			var button = new GameObject("button");
			var icon = new GameObject("icon");
			button.AddChild(icon);
			var material = icon.AddComponent<MaterialComponent>();
			material.FileName = "icon.bdae";
			var fade = button.AddComponent<FadeComponent>();
			// Called after the icon's file is set, so the material below the button already
			// exists.
			fade.UpdateMaterials();

			fade.FadeTo(0.4f);
			fade.StopPulse();

			Assert.Equal(new Vector4(0.4f, 0, 0, 0), material.Material.Parameters["_BlinkFade"].Value);
		}

		[Fact]
		public void AFadeGivenADurationIsHalfwayAtHalfItsProgress()
		{
			var button = new GameObject("button");
			var material = button.AddComponent<MaterialComponent>();
			material.FileName = "icon.bdae";
			var fade = button.AddComponent<FadeComponent>();
			fade.UpdateMaterials();

			fade.FadeTo(0.4f, 1f);
			// Time.DeltaTime is static, so it is restored in finally; one update at 50 with a
			// duration of 1 is expected to reach 0.2, half of 0.4.
			Time frame = Time.DeltaTime;
			try
			{
				Time.DeltaTime = 50f;
				fade.OnUpdate();
			}
			finally
			{
				Time.DeltaTime = frame;
			}

			Assert.Equal(0.2f, ((Vector4)material.Material.Parameters["_BlinkFade"].Value).X, 5);
		}
	}
}
