/*
 * Builds small game-object trees in memory and checks the rules they keep: reparenting and cycle
 * refusal, path lookup, component lookup and removal, the order of lifecycle calls, building from
 * a template, template layers, and tag lookups. xUnit makes a new instance for each test, so the
 * constructor maps the engine's assembly to NativeStandIn before every test runs. The nested
 * components are probes: Recorder logs each lifecycle hook into its own list, Other has no
 * behaviour and differs only by type, and Marked serves as a tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// The rules of the game-object tree that the engine and the game rest on: one parent, paths,
	/// components found by type, and the components' lifecycle following the objects' flags.
	/// </summary>
	public class GameObjectTests
	{
		/// <summary>
		/// Each hook appends one word, so a single list comparison checks the whole order of calls.
		/// </summary>
		class Recorder : Component
		{
			/// <summary>
			/// This list only grows during the component's life; nothing here clears it.
			/// </summary>
			public readonly List<string> Calls = new List<string>();
			protected override void OnCreate() { Calls.Add("create"); }
			public override void OnStart() { Calls.Add("start"); }
			public override void OnActivate() { Calls.Add("activate"); }
			public override void OnDeactivate() { Calls.Add("deactivate"); }
			public override void OnStop() { Calls.Add("stop"); }
			protected override void OnDestroy() { Calls.Add("destroy"); }
		}

		/// <summary>
		/// The holder test relies on this type not being a Recorder, so GetComponent&lt;Other&gt;
		/// finds nothing on the holder.
		/// </summary>
		class Other : Component
		{
		}

		/// <summary>
		/// Its presence on an object is what ChildrenWithTag and ParentWithTag match on.
		/// </summary>
		class Marked : TagComponent
		{
		}

		public GameObjectTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void AddingAChildMovesItFromItsParentAndRefusesCycles()
		{
			var root = new GameObject("root");
			var a = new GameObject("a");
			var b = new GameObject("b");
			var c = new GameObject("c");
			root.AddChild(a);
			root.AddChild(b);
			a.AddChild(c);

			// c still sits under a, so b must take it from a; afterwards a has no children and c's
			// parent is b.
			b.AddChild(c);

			Assert.Same(b, c.Parent);
			Assert.Empty(a.Children);
			Assert.Equal(new[] { c }, b.Children);
			// b is now c's parent, so putting b under c would close a loop, and the call throws.
			Assert.Throws<InvalidOperationException>(() => c.AddChild(b));
		}

		[Fact]
		public void PathsFindObjectsFromHereFromTheTopAndBelow()
		{
			var root = new GameObject("root");
			var level = new GameObject("Level");
			var board = new GameObject("Board");
			root.AddChild(level);
			level.AddChild(board);

			// The path begins below the root with a slash, so the root's own name is not part of
			// it.
			Assert.Equal("/Level/Board", board.Path);
			// A path with no leading slash walks down from the object, "/" starts from the top,
			// ".." goes to the parent, true searches every descendant by name, and an unmatched
			// segment gives null.
			Assert.Same(board, root.Find("Level/Board"));
			Assert.Same(level, board.Find("/Level"));
			Assert.Same(level, board.Find(".."));
			Assert.Same(board, root.Find("Board", true));
			Assert.Null(root.Find("Level/Missing"));
		}

		[Fact]
		public void ComponentsAreFoundByTheirTypeOrABaseTypeAndOnlyTheHolderRemovesThem()
		{
			var holder = new GameObject("holder");
			var stranger = new GameObject("stranger");
			var recorder = holder.AddComponent<Recorder>();
			var other = stranger.AddComponent<Other>();

			Assert.Same(holder, recorder.GameObject);
			Assert.Same(recorder, holder.GetComponent<Recorder>());
			// The lookup also matches by base type, so asking for Component returns the Recorder.
			Assert.Same(recorder, holder.GetComponent<Component>());
			Assert.Null(holder.GetComponent<Other>());
			// A component held by another object is refused with false and stays attached to
			// stranger.
			Assert.False(holder.RemoveComponent(other));
			Assert.Same(stranger, other.GameObject);
			Assert.Contains(other, stranger.Components);
		}

		[Fact]
		public void AComponentStartsStopsAndIsDestroyedWithItsObjectsFlags()
		{
			var parent = new GameObject("parent");
			var child = new GameObject("child");
			parent.AddChild(child);
			var recorder = child.AddComponent<Recorder>();

			// The parent's flag reaches the child's component, so it is deactivated and no longer
			// Active.
			parent.Enabled = false;
			Assert.False(recorder.Active);
			parent.Enabled = true;
			// Removal stops and then destroys the component, which adds the last two words checked
			// below.
			Assert.True(child.RemoveComponent(recorder));

			Assert.Equal(new[] { "create", "start", "deactivate", "activate", "stop", "destroy" }, recorder.Calls);
			Assert.True(recorder.Destroyed);
		}

		[Fact]
		public void ATemplateBuildsTheObjectWithItsComponentsAndChildren()
		{
			// The template system registers the game-object converter when it is first used.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TemplateSystem).TypeHandle);
			// The TNode.TypeName value names the type to build, and each array holds one item made
			// by Array below.
			var template = new TObject(
				new TValue(TNode.TypeName, typeof(GameObject).FullName),
				new TValue("Name", "Definition"),
				Array("Components", new TObject(new TValue(TNode.TypeName, typeof(LevelsComponent).FullName), new TValue("Name", "Levels"))),
				Array("Children", new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", "Child"))));

			var built = (GameObject)template.ConvertToNodeType(new TemplateContext(), typeof(GameObject));

			Assert.Equal("Definition", built.Name);
			Assert.Equal("Levels", built.GetComponent<LevelsComponent>().Name);
			// The child built from the "Children" array gets the built object as its parent.
			Assert.Same(built, built.GetChild("Child").Parent);
		}

		[Fact]
		public void AnObjectAndAComponentKeepTheTemplateLayerTheyAreGiven()
		{
			var lamp = new GameObject("lamp");
			var other = lamp.AddComponent<Other>();

			lamp.SetTemplateLayer("night");
			other.SetTemplateLayer("day");

			// The layer is read through the ITemplatable interface, and the object and its
			// component each keep their own value.
			Assert.Equal("night", ((ITemplatable)lamp).TemplateLayer);
			Assert.Equal("day", ((ITemplatable)other).TemplateLayer);
		}

		static TArray Array(string name, TNode item)
		{
			var array = new TArray(name);
			// Array items are keyed by their index as a string, so a single item sits at "0".
			array.SetNode("0", item);
			return array;
		}
	
		[Fact]
		public void ATagComponentMarksItsObjectForTheLookupsUpAndDown()
		{
			var root = new GameObject("root");
			Func<GameObject, string, GameObject> under = (parent, name) => { var child = new GameObject(name); parent.AddChild(child); return child; };
			var tagged = under(root, "tagged");
			var below = under(tagged, "below");
			under(root, "plain");
			var marker = tagged.AddComponent<Marked>();

			Assert.Equal(new[] { tagged }, root.ChildrenWithTag<Marked>());
			// With defaultTagged, below also counts, because it sits under tagged even though it
			// has no Marked of its own.
			Assert.Equal(new[] { tagged, below }, root.ChildrenWithTag<Marked>(defaultTagged: true));
			Assert.Equal(new[] { tagged }, below.ParentWithTag<Marked>());

			tagged.RemoveComponent(marker);
			Assert.Empty(root.ChildrenWithTag<Marked>());
		}

		[Fact]
		public void FindWithTagGivesTheWorldsFirstTaggedObjectDepthFirst()
		{
			GameRun.InWorld(application =>
			{
				var first = new GameObject("first");
				var inner = new GameObject("inner");
				var later = new GameObject("later");
				application.World.Root.AddChild(first);
				first.AddChild(inner);
				application.World.Root.AddChild(later);
				later.Tags.Add("GameRoot");
				inner.Tags.Add("GameRoot");

				// The later object was tagged first, but inner comes first in the tree under
				// first, so the search follows tree order rather than tagging order.
				Assert.Same(inner, GameObject.FindWithTag("GameRoot"));
				Assert.Null(GameObject.FindWithTag("MovesGoal"));

				// FindAllWithTag gives the components of every object whose tag matches.
				var onInner = inner.AddComponent<Other>();
				var onLater = later.AddComponent<Other>();
				first.AddComponent<Other>();
				// first has an Other component but no matching tag, so only inner's and later's
				// components come back, in tree order.
				Assert.Equal(new[] { onInner, onLater }, application.World.FindAllWithTag<Other>(tag => tag == "GameRoot"));
				Assert.Empty(application.World.FindAllWithTag<Other>(tag => tag == "MovesGoal"));
			});
		}
	}
}
