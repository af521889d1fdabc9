/*
 * Allocates normal GCHandles for a selector delegate and a sorter delegate. It then calls the
 * private static callbacks of AssetManager and UpdateContext by reflection, with those handle
 * pointers and raw asset pointers. Each callback must wrap every pointer in an object whose self
 * field holds it, and return the delegate's answer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Manhattan;
using Xunit;

namespace Program.Tests.Manhattan
{
	/// <summary>
	/// The callbacks through which native code runs a query's selector and sorter, called here
	/// the way native code calls them: with the query's delegate handle and raw asset pointers.
	/// </summary>
	public class SelectorSorterTests
	{
		static object Call(Type type, string name, params object[] args)
		{
			return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
		}

		static IntPtr SelfOf(object wrapper)
		{
			return (IntPtr)wrapper.GetType().GetField("self", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wrapper);
		}

		/// <summary>
		/// Runs the body with the two delegates held as native code holds a query's delegates.
		/// </summary>
		static void WithHandles(Delegate selector, Delegate sorter, Action<IntPtr, IntPtr> body)
		{
			// Normal handles keep both delegates alive while body runs. The finally block frees
			// them even when an assertion inside body throws.
			GCHandle selectorHandle = GCHandle.Alloc(selector);
			GCHandle sorterHandle = GCHandle.Alloc(sorter);
			try
			{
				body(GCHandle.ToIntPtr(selectorHandle), GCHandle.ToIntPtr(sorterHandle));
			}
			finally
			{
				selectorHandle.Free();
				sorterHandle.Free();
			}
		}

		[Fact]
		public void AssetSelectorAndSorterSeeTheCandidatesNativeCodePassesAndAnswerForThem()
		{
			var seen = new List<IntPtr>();
			// Records each candidate's pointer, so the test can check both the call order and that
			// each call wrapped the pointer it was given.
			AssetSelector selector = candidate => { seen.Add(SelfOf(candidate)); return SelfOf(candidate) == (IntPtr)0x20; };
			// Ascending order: (0x10, 0x20) gives true, and the reversed pair gives false.
			AssetSorter sorter = (first, second) => (long)SelfOf(first) < (long)SelfOf(second);
			WithHandles(selector, sorter, (selectorPtr, sorterPtr) =>
			{
				Assert.False((bool)Call(typeof(AssetManager), "Static_AssetSelector", selectorPtr, (IntPtr)0x10));
				Assert.True((bool)Call(typeof(AssetManager), "Static_AssetSelector", selectorPtr, (IntPtr)0x20));
				Assert.Equal(new[] { (IntPtr)0x10, (IntPtr)0x20 }, seen);
				Assert.True((bool)Call(typeof(AssetManager), "Static_AssetSorter", sorterPtr, (IntPtr)0x10, (IntPtr)0x20));
				Assert.False((bool)Call(typeof(AssetManager), "Static_AssetSorter", sorterPtr, (IntPtr)0x20, (IntPtr)0x10));
			});
		}

		[Fact]
		public void UpdateSelectorAndSorterSeeTheAssetInfosNativeCodePasses()
		{
			UpdateContext.Selector selector = candidate => SelfOf(candidate) == (IntPtr)0x30;
			// Descending order: (0x31, 0x30) gives true because the first pointer is the larger.
			UpdateContext.Sorter sorter = (first, second) => (long)SelfOf(first) > (long)SelfOf(second);
			WithHandles(selector, sorter, (selectorPtr, sorterPtr) =>
			{
				Assert.True((bool)Call(typeof(UpdateContext), "Static_Selector", selectorPtr, (IntPtr)0x30));
				Assert.False((bool)Call(typeof(UpdateContext), "Static_Selector", selectorPtr, (IntPtr)0x31));
				Assert.True((bool)Call(typeof(UpdateContext), "Static_Sorter", sorterPtr, (IntPtr)0x31, (IntPtr)0x30));
			});
		}
	}
}
