/*
 * Checks the order and content of ObservableList's notifications: Changing, the before and after
 * item events with their indexes, and Changed. It also covers range errors that raise nothing,
 * enumeration while the list changes, and an observer passed to the constructor.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Collections;
using Xunit;

namespace Program.Tests.Collections
{
	public class ObservableListTests
	{
		/// <summary>
		/// Subscribes to every event of the list and writes each one down as text.
		/// </summary>
		static List<string> Record(ObservableList<string> list)
		{
			var log = new List<string>();
			list.BeforeItemAdded += e => log.Add("before+ " + e.Item + "@" + e.Index);
			list.ItemAdded += e => log.Add("+ " + e.Item + "@" + e.Index);
			list.BeforeItemRemoved += e => log.Add("before- " + e.Item + "@" + e.Index);
			list.ItemRemoved += e => log.Add("- " + e.Item + "@" + e.Index);
			list.Changing += () => log.Add("changing");
			list.Changed += () => log.Add("changed");
			return log;
		}

		[Fact]
		public void AddInsertAndRemoveNotifyBeforeAndAfterWithTheIndex()
		{
			var list = new ObservableList<string>();
			var log = Record(list);

			list.Add("a");
			list.Insert(0, "b");
			// After b is inserted at 0, a sits at index 1, so its removal is reported at 1.
			list.Remove("a");

			Assert.Equal(new[] { "b" }, list);
			Assert.Equal(new[]
			{
				"changing", "before+ a@0", "+ a@0", "changed",
				"changing", "before+ b@0", "+ b@0", "changed",
				"changing", "before- a@1", "- a@1", "changed",
			}, log);
		}

		[Fact]
		public void AnIndexOutsideTheRangeThrowsAndNotifiesNothing()
		{
			var list = new ObservableList<string> { "a" };
			var log = Record(list);

			// Index 1, the count, is a valid insert position here, but 2 is not.
			Assert.Throws<ArgumentOutOfRangeException>(() => list.Insert(2, "x"));
			Assert.Throws<ArgumentOutOfRangeException>(() => list.Insert(-1, "x"));
			Assert.Throws<ArgumentOutOfRangeException>(() => list.RemoveAt(1));
			Assert.Throws<ArgumentOutOfRangeException>(() => list[1] = "x");
			// Removing an item that is not present returns false and raises no events.
			Assert.False(list.Remove("x"));
			Assert.Empty(log);
		}

		[Fact]
		public void ClearRemovesFromTheLastItemBetweenOneChangingAndOneChanged()
		{
			var list = new ObservableList<string> { "a", "b" };
			var log = Record(list);

			list.Clear();

			Assert.Empty(list);
			Assert.Equal(new[] { "changing", "before- b@1", "- b@1", "before- a@0", "- a@0", "changed" }, log);
		}

		[Fact]
		public void SettingAnItemReportsTheOldOneRemovedAndTheNewOneAdded()
		{
			var list = new ObservableList<string> { "a", "b" };
			var log = Record(list);

			list[1] = "c";

			Assert.Equal(new[] { "a", "c" }, list);
			// Both before events come ahead of both after events, all at index 1.
			Assert.Equal(new[] { "changing", "before- b@1", "before+ c@1", "- b@1", "+ c@1", "changed" }, log);
		}

		[Fact]
		public void EnumerationFollowsItemsRemovedAndAddedDuringIt()
		{
			var list = new ObservableList<int> { 1, 2, 3, 4 };
			var seen = new List<int>();

			// When the loop reaches 2, the list becomes 0, 1, 3, 4, 5. The enumerator goes on with
			// 3, 4 and 5 without repeating 1 or skipping 3, and it does not throw.
			foreach (var item in list)
			{
				seen.Add(item);
				if (item == 2)
				{
					list.Remove(2);
					list.Insert(0, 0);
					list.Add(5);
				}
			}

			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, seen);
			Assert.Equal(new[] { 0, 1, 3, 4, 5 }, list);
		}

		class Observer : ICollectionObserver<string>
		{
			public List<string> Log = new List<string>();
			public void OnItemAdded(string item, int index) { Log.Add("+ " + item + "@" + index); }
			public void OnItemRemoved(string item, int index) { Log.Add("- " + item + "@" + index); }
			public void OnBeforeItemAdded(string item, int index) { Log.Add("before+ " + item + "@" + index); }
			public void OnBeforeItemRemoved(string item, int index) { Log.Add("before- " + item + "@" + index); }
		}

		[Fact]
		public void AnObserverGivenToTheConstructorIsNotified()
		{
			var observer = new Observer();
			// The observer's interface has no Changing or Changed members, so its log holds only
			// the item events.
			var list = new ObservableList<string>(observer);

			list.Add("a");
			list.RemoveAt(0);

			Assert.Equal(new[] { "before+ a@0", "+ a@0", "before- a@0", "- a@0" }, observer.Log);
		}
	}
}
