/*
 * Shows or hides a photo wall reward entry according to its claim state, using its
 * SpritePlayerComponent and ActorHandler.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Components;
using Game.Rewards;
using System.Collections.Generic;

namespace Game.PhotoWall.EntrySetter
{
	public class RewardSetter : IEntrySetter
	{
		public Collection Collection
		{
			get;
			set;
		}

		public PhotoWallEntry Entry
		{
			get;
			set;
		}

		public int Index
		{
			get;
			set;
		}

		public GameObject EntryGameObject
		{
			get;
			set;
		}

		public bool IsClaimed
		{
			get;
			set;
		}

		public Dictionary<int, BitmapData> BitmapDatas
		{
			get;
			set;
		}

		/// <summary>
		/// Setups this instance.
		/// </summary>
		public void Setup()
		{
			SpritePlayerComponent spritePlayerComponent = EntryGameObject.FindComponent<SpritePlayerComponent>();
			if (spritePlayerComponent != null)
			{
				IDictionary<string, AnimatedSpriteDef> sequences = spritePlayerComponent.GetSequences();
				// A claimed entry is enabled and shows the one-based item: Index 0 shows item 1
				// and triggers the "show1" animation.
				if (IsClaimed)
				{
					EntryGameObject.Enabled = true;
					spritePlayerComponent.ShowItem(Index + 1);

					var animationName = "show" + ( Index + 1 );
					var actorHandler = EntryGameObject.FindComponent<ActorHandler>();
					actorHandler?.TriggerAnimation(animationName);
				}
				else
				{
					// An unclaimed entry is disabled only when it has no "show1" sequence;
					// otherwise its enabled state is left as it was.
					if (sequences == null ||
						!sequences.ContainsKey("show1"))
					{
						EntryGameObject.Enabled = false;
					}
				}
			}
			else
			{
				// Without a sprite player the entry is hidden.
				EntryGameObject.Enabled = false;
			}
		}
	}
}
