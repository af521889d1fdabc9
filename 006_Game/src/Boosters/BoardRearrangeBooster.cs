namespace Game.Boosters
{
	using System;
	using System.Linq;
	using Game.Components;
	using Game.Inventories;
	using Game.Items;
	using Game.Scripts;
	using Game.Scripts.Shuffling;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Diagnostics;
	using Ixtarex.Util;
	
	public partial class BoardRearrangeBooster : Component, IFastAccess
	{
		private const string RearrangeBoosterTutorialLevelName = "BoardRearrangeTuto";
		
		[Debug("Debug")]
		public static bool EnableRearrangeButton {get; set;}
		
		public Component ShuffleMethod {get; set;}
		public Component ShuffleAnimator {get; set;}
		
		/// <summary>
		/// Nullable, so callers must handle the case where no unlock level is set.
		/// </summary>
		public static int? UnlockLevel {get;}
		public static bool IsBoosterLocked {get;}
		
		public bool IsInfiniteAllowed {get; set;}
		
		/// <summary>
		/// Private setter: only this class can change the active state, not subclasses or callers.
		/// </summary>
		public bool IsActive {get; private set;}
		public string RearrangeItemId {get;}
		
		/// <summary>
		/// How many times the booster rearranged the board (the level's booster tally reads it).
		/// </summary>
		public int UsageCount {get; private set;}
		
		/// <summary>
		/// May have no subscribers, so raise it with a null-conditional invoke.
		/// </summary>
		public event Action OnRearrangeBoosterDeactivated;
		
		private readonly string animationTemplate;
		private InputBlockScope inputBlock;
		
		/// <summary>
		/// A private get-only property, so it can be assigned only at construction.
		/// </summary>
		private Inventory inventory {get;}

		/// <summary>
		/// Rearranges the board; the booster is deactivated once the tiles are shuffled. The stock
		/// is not changed here.
		/// </summary>
		public void Use()
		{
			IsActive = true;
			UsageCount++;
			RearrangeBoard();
		}
		
		/// <summary>
		/// The board's shuffleable tiles are shuffled by the shuffle method and shown by the
		/// animator, the input blocked until they are.
		/// </summary>
		private void RearrangeBoard()
		{
			inputBlock = new InputBlockScope();
			var tiles = Find.First<Level>().AvailableTiles.Where(tile => tile.Shuffleable).ToList();
			GameObject.AddComponent(new Coroutine(((IShuffleMethod)ShuffleMethod).Shuffle(tiles, (IShuffleAnimator)ShuffleAnimator, Deactivate)));
		}
		
		public void MoveTo(Vector3 position)
		{
		}
		
		private void ShowAnimation(Vector3 center)
		{
		}

		public void Deactivate()
		{
			inputBlock?.Dispose();
			inputBlock = null;
			IsActive = false;
			OnRearrangeBoosterDeactivated?.Invoke();
		}
	}
}
