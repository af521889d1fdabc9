/*
 * Checks the reflection helpers: type extensions that find fields, properties and methods
 * including private ones declared on base types; the accessor objects they return for reading and
 * writing values; SuperActivator choosing a constructor from argument types; the editor attributes
 * and their defaults; and the MoreAssembly load event. Small nested types give each case exactly
 * the member it needs.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	public class ReflectionTests
	{
		class Base
		{
			/// <summary>
			/// Private and declared on the base type, which Type.GetField on the derived type does
			/// not return.
			/// </summary>
			private int hidden = 1;
			private void BaseOnly() { }
		}

		class Derived : Base
		{
			public string Name { get; set; }
			/// <summary>
			/// An indexer is a property named "Item", which the field-and-property listing is
			/// expected to leave out.
			/// </summary>
			public int this[int i] { get { return i; } }
		}

		struct Point
		{
			public int X;
		}

		/// <summary>
		/// No DeclaredOnly or Static, so inherited instance members are included.
		/// </summary>
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		[Fact]
		public void MembersOfBaseTypesAreFoundAndCanBeReadAndWritten()
		{
			// Type.GetMethods with these flags leaves out private methods of base types, which
			// GetAllMethods is expected to include.
			Assert.Contains(typeof(Derived).GetAllMethods(All), x => x.Name == "BaseOnly");

			var item = new Derived();
			// A field and a property are both found by name and come back as one accessor type.
			var hidden = typeof(Derived).GetFieldOrProperty("hidden", All);
			var name = typeof(Derived).GetFieldOrProperty("Name", All);
			hidden.SetValue(item, 5);
			name.SetValue(item, "n");

			Assert.Equal(5, hidden.GetValue(item));
			Assert.Equal("n", item.Name);
			// Looking up the same name twice returns the same object, not an equal copy.
			Assert.Same(name, typeof(Derived).GetFieldOrProperty("Name", All));
			Assert.Null(typeof(Derived).GetFieldOrProperty("missing", All));
			Assert.DoesNotContain(typeof(Derived).GetFieldsAndProperties(All), x => x.Name == "Item");
		}

		class Sized
		{
			public readonly int Size = 4;
		}

		[Fact]
		public void AReadonlyFieldIsReadAndWrittenLikeAnyOther()
		{
			var item = new Sized();
			var size = typeof(Sized).GetFieldOrProperty("Size", All);

			Assert.Equal(4, size.GetValue(item));
			// Reflection can write a readonly instance field after construction.
			size.SetValue(item, 6);
			Assert.Equal(6, item.Size);
		}

		[Fact]
		public void AFieldSetOnABoxedStructChangesThatBox()
		{
			object point = new Point();

			// The box is passed as is, so the write lands in it and is seen when it is unboxed.
			typeof(Point).GetFieldOrProperty("X", All).SetValue(point, 3);

			Assert.Equal(3, ((Point)point).X);
		}

		public class Created
		{
			public readonly string Made;
			public Created(int number, string text) { Made = "int,string"; }
			public Created(int number, bool flag) { Made = "int,bool"; }
			public Created(IntPtr pointer) { Made = "pointer " + pointer; }
		}

		[Fact]
		public void SuperActivatorPicksTheConstructorThatFitsTheArguments()
		{
			// An int and a string pick the first constructor; an int and a bool pick the second.
			Assert.Equal("int,string", ((Created)SuperActivator.CreateInstance(typeof(Created), 1, "a")).Made);
			Assert.Equal("int,bool", ((Created)SuperActivator.CreateInstance(typeof(Created), 1, true)).Made);
			// An IntPtr argument finds the pointer constructor.
			Assert.Equal("pointer 7", ((Created)SuperActivator.CreateInstance(typeof(Created), new IntPtr(7))).Made);
			// The test expects no string constructor to accept an IntPtr.
			Assert.Throws<MissingMethodException>(() => SuperActivator.CreateInstance(typeof(string), new IntPtr(7)));
			// No constructor takes three arguments.
			Assert.Throws<MissingMethodException>(() => SuperActivator.CreateInstance(typeof(Created), 1, 2, 3));
		}

		class Edited
		{
			[Range(0, 100)]
			public int Percent { get; set; }
			[List(canMoveItems: false)]
			public int[] Items { get; set; }
			[Choice("Sources"), FileName]
			public string File { get; set; }
		}

		[Fact]
		public void EditorAttributesKeepTheirArguments()
		{
			var range = typeof(Edited).GetProperty("Percent").GetCustomAttribute<RangeAttribute>();
			var list = typeof(Edited).GetProperty("Items").GetCustomAttribute<ListAttribute>();
			var file = typeof(Edited).GetProperty("File");

			// The bounds are read back as floats.
			Assert.Equal(new[] { 0f, 100f }, new[] { range.MinRange, range.MaxRange });
			// Only moving is turned off; adding and removing keep their default of true.
			Assert.Equal(new[] { true, true, false }, new[] { list.CanAddItems, list.CanRemoveItems, list.CanMoveItems });
			Assert.Equal("Sources", file.GetCustomAttribute<ChoiceAttribute>().ChoicesPropertySource);
			// With no arguments, FileName's Tag and Filter come out as "All" and "*.*".
			Assert.Equal("All *.*", file.GetCustomAttribute<FileNameAttribute>().Tag + " " + file.GetCustomAttribute<FileNameAttribute>().Filter);
		}

		[Fact]
		public void MoreAssemblyReportsAssembliesLoadedLater()
		{
			// Other tests load assemblies at the same time, so every load is kept.
			var loaded = new System.Collections.Concurrent.ConcurrentBag<Assembly>();
			// The event is raised on the loading thread, which is why the bag can take adds from
			// any thread.
			AssemblyLoadEventHandler handler = (s, e) => loaded.Add(e.LoadedAssembly);
			MoreAssembly.AssemblyLoad += handler;
			try
			{
				// Loading from bytes creates a new assembly instance even though xunit is already
				// loaded, so the event has to fire.
				var bytes = System.IO.File.ReadAllBytes(typeof(Xunit.FactAttribute).Assembly.Location);
				var assembly = Assembly.Load(bytes);

				Assert.Contains(assembly, loaded);
			}
			finally
			{
				// The event is static, so the handler has to be removed, or it would outlive the
				// test.
				MoreAssembly.AssemblyLoad -= handler;
			}
		}
	}
}
