/*
 * Tests of applying template trees to plain objects. Template builds a tree whose nodes match
 * Box's properties, and each fact applies it and checks the instance. The first fact walks one Box
 * through overriding, resetting, pruning and unbinding in order, so each step starts from the
 * state the step before it left. The other facts give a TemplateContext a Recorder and check what
 * reaches it.
 */
using System.Collections.Generic;
using Ixtarex.Templates;
using Xunit;

namespace Program.Tests.Templates
{
	/// <summary>
	/// Templates applied to live objects, overridden, reset, pruned and unbound.
	/// </summary>
	public class TemplateApplyTests
	{
		public class Size
		{
			public double X { get; set; }
		}

		public class Box : ITemplatable
		{
			public int Width { get; set; }
			public string Label { get; set; }
			public Size Size { get; set; }
			public List<string> Items { get; set; }
		}

		/// <summary>
		/// Only Width changes between calls, so after a later ApplyTo the value of Width shows
		/// whether the template's value or the instance's own value was kept.
		/// </summary>
		static TObject Template(int width)
		{
			var items = new TArray("Items");
			// A name of type Integer written "[0]" is element 0 of Items, which gives the list {
			// "a" }.
			items.Add(new TValue(new TName("[0]", TNameType.Integer), "a"));
			return new TObject(new TValue("Width", width), new TValue("Label", "box"), new TObject("Size", new TValue("X", 1.5)), items);
		}

		[Fact]
		public void AppliesOverridesResetsAndPrunes()
		{
			var box = new Box();
			var template = Template(3);

			template.ApplyTo(box);
			Assert.Equal(3, box.Width);
			Assert.Equal("box", box.Label);
			Assert.Equal(1.5, box.Size.X);
			Assert.Equal(new[] { "a" }, box.Items);
			Assert.Same(template, ((ITemplatable)box).ParentTemplate);

			// Marking Width as overridden makes Template(4) keep 7. Clearing the mark lets
			// Template(9) write 9.
			box.SetPropertyValue("Width", 7);
			box.SetPropertyOverriden("Width", true);
			Template(4).ApplyTo(box);
			Assert.Equal(7, box.Width);
			box.SetPropertyOverriden("Width", false);
			Template(9).ApplyTo(box);
			Assert.Equal(9, box.Width);

			// The reset puts Width back to 0, the default for an int, and the next apply writes 4
			// again.
			box.ResetProperty("Width");
			Assert.Equal(0, box.Width);
			Template(4).ApplyTo(box);
			Assert.Equal(4, box.Width);

			// Width is marked overridden again, yet after PruneInstance Template(5) still writes
			// 5.
			box.SetPropertyOverriden("Width", true);
			box.PruneInstance();
			Template(5).ApplyTo(box);
			Assert.Equal(5, box.Width);

			var other = new Box { Label = "kept" };
			other.SetPropertyOverriden("Label", true);
			// The call runs the other way, with the instance as receiver and the template as
			// argument. Width still becomes 8, and the overridden Label stays "kept".
			other.ApplyTo(Template(8));
			Assert.Equal(8, other.Width);
			Assert.Equal("kept", other.Label);

			box.UnbindTemplate();
			// After UnbindTemplate, an apply with SkipObjectGraph leaves Width at 5 and
			// ParentTemplate null.
			Template(6).ApplyTo(box, ApplyOptions.SkipObjectGraph);
			Assert.Equal(5, box.Width);
			Assert.Null(((ITemplatable)box).ParentTemplate);
		}

		[Fact]
		public void AnUnknownPropertyGoesToTheErrorHandler()
		{
			var handler = new Recorder();
			var context = new TemplateContext();
			context.ErrorHandler = handler;
			// Box has no Depth property, so the name reaches OnPropertyNotFound.
			new TObject(new TValue("Depth", 2)).ApplyTo(new Box(), ApplyOptions.Default, context);
			Assert.Equal(new[] { "Depth" }, handler.Properties);
		}

		[Fact]
		public void AMissingReferenceGoesToTheErrorHandler()
		{
			var handler = new Recorder();
			var context = new TemplateContext();
			context.ErrorHandler = handler;
			var box = new Box();
			// Both entries set Label from the path Other.Name. The first root has no Other node
			// and the second has one with Name "found". The first path is reported once, and Label
			// is set from the second.
			context.AddUnresolvedReference(box, new TValue("Label", null), new TObject(new TValue("Name", "x")), "Other.Name");
			context.AddUnresolvedReference(box, new TValue("Label", null), new TObject(new TObject("Other", new TValue("Name", "found"))), "Other.Name");
			context.LateResolveReferences();
			Assert.Equal(new[] { "Other.Name" }, handler.References);
			Assert.Equal("found", box.Label);
		}

		[Fact]
		public void AnArrayElementIsSetThoughItsValueHasMoreIndicesThanTheArray()
		{
			var rows = new int[2][];
			var row = new TArray(new TName("[1]", TNameType.Integer));
			for (int i = 0; i < 3; i++)
				row.Add(new TValue(new TName("[" + i + "]", TNameType.Integer), i + 4));
			var context = new TemplateContext();

			// The row has three elements and goes to index 1 of a jagged array of two rows. The
			// converter sets rows[1] to { 4, 5, 6 }, and rows keeps its length of 2.
			context.GetConverter(rows.GetType()).SetNodeValue(rows, row.Name, row, context);

			Assert.Equal(2, rows.Length);
			Assert.Equal(new[] { 4, 5, 6 }, rows[1]);
		}

		/// <summary>
		/// Keeps the names of unknown properties and the paths of references that were not found,
		/// and ignores the other callbacks.
		/// </summary>
		class Recorder : ITemplateErrorHandler
		{
			public List<string> Properties = new List<string>();
			public List<string> References = new List<string>();

			public void OnNodeTypeNotFound(TNode node) { }
			public void OnPropertyNotFound(object instance, TName name) { Properties.Add(name.Name); }
			public void OnReferenceNotFound(string referencePath) { References.Add(referencePath); }
			public void OnReferenceIgnored(object instance, TName name, string path, string referee) { }
			public void OnTemplateException(TObject tobject, string fileName, System.Exception e) { }
		}
	}
}
