/*
 * Tests of what the world does with level templates. Level builds a fresh tree for each fact, with
 * a Crate object and a Target reference to Crate.Width. The facts check weak and deep clones, the
 * bases found as dependencies, destroying a node and moving a node to a new parent.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Xunit;

namespace Program.Tests.Templates
{
	/// <summary>
	/// What the world does with level templates: clones them apart from the level's copy, finds the
	/// templates they are based on to preload, and destroys the ones it is done with.
	/// </summary>
	public class TemplateCloneTests
	{
		static TObject Level()
		{
			var level = new TObject() { SourceName = "Levels/One.json" };
			level.Add(new TObject(new TName("Crate", TNameType.Property), new TValue(new TName("Width", TNameType.Property), 3)));
			// The reference holds only the path, and after LoadResources its Reference reads 3.
			level.Add(new TValue(new TName("Target", TNameType.Property), new ReferenceValue("Crate.Width")));
			return level;
		}

		[Fact]
		public void AWeakCloneSharesResourcesAndADeepOneFindsThemInItself()
		{
			var level = Level();
			level.LoadResources();
			var target = (ReferenceValue)((TValue)level.TryGet("Target")).Value;
			Assert.Equal(3, target.Reference);

			// Setting the weak clone's Width to 5 leaves the level's Width at 3, but the clone
			// keeps the same ReferenceValue instance.
			var weak = level.Clone(ResourceCloningType.Weak, false);
			((TValue)weak.TryGet("Crate").TryGet("Width")).Value = 5;
			Assert.Equal(3, ((TValue)level.TryGet("Crate").TryGet("Width")).Value);
			Assert.Same(target, ((TValue)weak.TryGet("Target")).Value);

			// The deep clone gets its own ReferenceValue, which reads the clone's own Width of 5.
			var deep = weak.Clone(ResourceCloningType.Deep, false);
			var deepTarget = (ReferenceValue)((TValue)deep.TryGet("Target")).Value;
			Assert.NotSame(target, deepTarget);
			Assert.Equal(5, deepTarget.Reference);
		}

		[Fact]
		public void DependenciesAreTheBasesOfItsNodesEachOnce()
		{
			var box = new TObject() { SourceName = "Props/Box.json" };
			var crateBase = new TObject() { SourceName = "Props/Crate.json" };
			// box is the base of Lid inside crateBase, and crateBase is the base of both Crate and
			// Other. The query yields crateBase once and box through it, a count of 2.
			crateBase.Add(new TObject(new TName("Lid", TNameType.Property)) { DeclaredBase = box });
			var level = Level();
			((TObject)level.TryGet("Crate")).DeclaredBase = crateBase;
			level.Add(new TObject(new TName("Other", TNameType.Property)) { DeclaredBase = crateBase });

			var found = new List<TObject>();
			level.QueryAllFromTemplateDependencies(args => args.OutputFilter, args => found.Add(args.Output));

			Assert.Equal(2, found.Count);
			Assert.Contains(crateBase, found);
			Assert.Contains(box, found);
		}

		[Fact]
		public void ADestroyedTemplateLeavesItsParent()
		{
			var level = Level();
			var crate = (TObject)level.TryGet("Crate");

			// After Destroy the level no longer finds Crate, and the crate has no parent and no
			// children.
			crate.Destroy();

			Assert.Null(level.TryGet("Crate"));
			Assert.Null(crate.Parent);
			Assert.Equal(0, crate.Count);
		}

		[Fact]
		public void ANodeGivenANewParentMovesToIt()
		{
			var level = Level();
			var crate = level.TryGet("Crate");
			var shelf = new TObject(new TName("Shelf", TNameType.Property));

			// Setting Parent takes the node out of level and puts it under shelf with the same
			// name.
			crate.Parent = shelf;

			Assert.Null(level.TryGet("Crate"));
			Assert.Same(shelf, crate.Parent);
			Assert.Same(crate, shelf.TryGet("Crate"));
		}
	}
}
