/*
 * Lays out square sprites in fixed-size containers with horizontal, vertical and grid layouts and
 * checks each position against numbers worked out by hand.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A container's layout places its children: in a row or a column with their spacing (or
	/// spread over the container), aligned by the anchors, or in the cells of a grid.
	/// </summary>
	public class LayoutTests
	{
		static ContainerControl ContainerWith(UILayout layout, float width, float height, params float[] sizes)
		{
			var container = new ContainerControl();
			container.Width = width;
			container.Height = height;
			foreach (float size in sizes)
				container.AddChild(new Sprite { Width = size, Height = size });
			container.Layout = layout;
			return container;
		}

		static float[] Xs(DisplayObjectContainer container)
		{
			var xs = new float[container.NumChildren];
			for (int i = 0; i < xs.Length; i++)
				xs[i] = container.GetChildAt(i).X;
			return xs;
		}

		[Fact]
		public void HorizontalLayoutPutsTheChildrenInARowAlignedByTheAnchors()
		{
			var layout = new HorizontalLayout { HSpacing = 5, VAnchor = VerticalAnchor.Center, HAnchor = HorizontalAnchor.Left };
			// Spacing 5 from the left gives 0, 10 + 5 = 15 and 15 + 20 + 5 = 40; centred in height
			// 50, sizes 10 and 30 sit at 20 and 10.
			var container = ContainerWith(layout, 100, 50, 10, 20, 30);

			container.UpdateLayout();
			Assert.Equal(new[] { 0f, 15f, 40f }, Xs(container));
			Assert.Equal(20f, container.GetChildAt(0).Y);
			Assert.Equal(10f, container.GetChildAt(2).Y);

			// The row is 60 plus two gaps of 5, 70 wide, so anchored right it starts at 100 - 70 =
			// 30.
			layout.HAnchor = HorizontalAnchor.Right;
			container.UpdateLayout();
			Assert.Equal(new[] { 30f, 45f, 70f }, Xs(container));

			layout.HAnchor = HorizontalAnchor.Left;
			// Auto spacing splits the free 100 - 60 = 40 into two gaps of 20; a fourth child
			// leaves 30 for three gaps of 10, applied by AddChild without UpdateLayout.
			layout.AutoHSpacing = true;
			container.UpdateLayout();
			Assert.Equal(new[] { 0f, 30f, 70f }, Xs(container));

			container.AddChild(new Sprite { Width = 10, Height = 10 });
			Assert.Equal(new[] { 0f, 20f, 50f, 90f }, Xs(container));
		}

		[Fact]
		public void VerticalLayoutStacksTheChildrenAndASuspendedLayoutMovesNothing()
		{
			var layout = new VerticalLayout { VSpacing = 2, VAnchor = VerticalAnchor.Bottom, HAnchor = HorizontalAnchor.Right };
			var container = ContainerWith(layout, 100, 100, 10, 20);

			layout.SuspendLayout();
			container.UpdateLayout();
			Assert.Equal(0f, container.GetChildAt(1).Y);

			layout.ResumeLayout();
			// The stack is 10 + 2 + 20 = 32 tall and ends at the bottom, so it starts at 100 - 32
			// = 68; anchored right, each x is 100 less its width.
			container.UpdateLayout();
			Assert.Equal(68f, container.GetChildAt(0).Y);
			Assert.Equal(80f, container.GetChildAt(1).Y);
			Assert.Equal(90f, container.GetChildAt(0).X);
			Assert.Equal(80f, container.GetChildAt(1).X);
		}

		[Fact]
		public void GridLayoutWrapsToTheNextRowWhereTheContainerEnds()
		{
			var layout = new GridLayout { CellWidth = 30, CellHeight = 20, HSpacing = 5, VSpacing = 5, HAnchor = HorizontalAnchor.Left, VAnchor = VerticalAnchor.Top };
			var container = ContainerWith(layout, 90, 100, 10, 10, 10, 10);

			// Cells 30 wide with spacing 5 sit at 0 and 35; a third at 70 would end at 100, past
			// width 90, so it wraps to y = 20 + 5 = 25.
			container.UpdateLayout();

			Assert.Equal(new[] { 0f, 35f, 0f, 35f }, Xs(container));
			Assert.Equal(0f, container.GetChildAt(1).Y);
			Assert.Equal(25f, container.GetChildAt(2).Y);
		}
	}
}
