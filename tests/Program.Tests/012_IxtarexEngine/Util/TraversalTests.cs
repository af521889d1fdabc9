using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// Traversal's walks over a tree: A has children B and C, B has child D, and E is A's sibling.
	/// </summary>
	public class TraversalTests
	{
		class Node : ITraversable<Node>
		{
			public string Name;
			public List<Node> Kids = new List<Node>();
			public IEnumerable<Node> Children { get { return Kids; } }
		}

		static List<Node> Forest()
		{
			Node a = new Node { Name = "A" };
			Node b = new Node { Name = "B" };
			b.Kids.Add(new Node { Name = "D" });
			a.Kids.Add(b);
			a.Kids.Add(new Node { Name = "C" });
			return new List<Node> { a, new Node { Name = "E" } };
		}

		static string Names(IEnumerable<ITraversable<Node>> nodes)
		{
			return string.Join("", nodes.Select(n => ((Node)n).Name));
		}

		[Fact]
		public void LinearWalksGoDepthFirstOrLevelByLevelAndThePredicateSkipsOnlyTheNode()
		{
			Assert.Equal("ABDCE", Names(Traversal.DFLT_PreOrder_Collection(Forest())));
			Assert.Equal("AEBCD", Names(Traversal.BFLT_PreOrder_Collection(Forest())));
			// B is rejected, yet its child D is still walked.
			Assert.Equal("ADCE", Names(Traversal.DFLT_PreOrder_Collection(Forest(), n => n.Name != "B")));
		}

		[Fact]
		public void RecursiveWalksGiveTheOrdersTheirCommentsDescribe()
		{
			Assert.Equal("ABDCE", Names(Traversal.DFRT_PreOrder_Collection(Forest())));
			// Each level comes whole before the next.
			Assert.Equal("AEBCD", Names(Traversal.BFRT_PreOrder_Collection(Forest())));
			Assert.Null(Traversal.DFRT_PreOrder_Collection(new List<Node>()));
		}

		[Fact]
		public void TheRecursiveBreadthFirstWalkGivesEveryNodeOfALevelBeforeTheNextLevel()
		{
			List<Node> tree = Forest();
			tree[0].Kids[1].Kids.Add(new Node { Name = "F" });

			// B and C each have a child: D and F both come after C, in the order of their parents.
			Assert.Equal("AEBCDF", Names(Traversal.BFRT_PreOrder_Collection(tree)));
		}
	}
}
