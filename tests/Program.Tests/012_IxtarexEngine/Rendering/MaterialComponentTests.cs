using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// A material component keeps the shader parameters set on it (a tile's tint) and gives them
	/// to its material, and hands that material to the meshes of its object.
	/// </summary>
	public class MaterialComponentTests
	{
		class Mesh : Component, IMaterialProvider
		{
			public readonly List<Material> Overrides = new List<Material>();
			public IEnumerable<Material> Materials { get { return Overrides; } }
			public void OverrideMaterial(string name, Material material, bool keepOriginalParameters) { Overrides.Add(material); }
			public event EventHandler OnMaterialsChanged { add { } remove { } }
		}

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
			Assert.Null(component.Material);
			component.FileName = "tile.bdae";

			Assert.Equal(tint, component.Material.Parameters["_Color"].Value);
			Assert.Equal(new[] { component.Material }, mesh.Overrides);
		}

		[Fact]
		public void AShaderParameterSetLaterReplacesTheKeptValueOnTheMaterial()
		{
			var component = new GameObject("tile").AddComponent<MaterialComponent>();
			component.FileName = "tile.bdae";
			component.AddShaderParam("_Color", new Color(1f, 1f, 1f));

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
			fade.UpdateMaterials();

			fade.FadeTo(0.4f);
			fade.StopPulse();

			Assert.Equal(new Vector4(0.4f, 0, 0, 0), material.Material.Parameters["_BlinkFade"].Value);
		}
	}
}
