/*
 * Loads the reward icon at Reward.ImageIconsUrl[Index] into a material's diffuse parameter, and
 * also into its opacity parameter when that parameter is an OpacityProperty.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Rewards;
using System.Collections.Generic;

namespace Game.PhotoWall.EntrySetter
{
	public class TextureSetter : IEntrySetter
	{
		public int Index
		{
			private get;
			set;
		}

		public IReward Reward
		{
			private get;
			set;
		}

		public IMaterialParameter DiffuseParameter
		{
			private get;
			set;
		}

		public IMaterialParameter OpacityParameter
		{
			private get;
			set;
		}

		public Dictionary<int, BitmapData> BitmapDatas
		{
			private get;
			set;
		}

		/// <summary>
		/// Setups this instance.
		/// </summary>
		public void Setup()
		{
			// DiffuseParameter is written in either case, so it must be set, and Index must be a
			// valid position in ImageIconsUrl.
			if (DiffuseParameter != null && (DiffuseParameter as OpacityProperty) != null)
			{
				DiffuseParameter.Value = Material.LoadTextureFromResources(Reward.ImageIconsUrl[ Index ]);
			}
			else
			{
				DiffuseParameter.Value = Material.LoadTextureFromResources(Reward.ImageIconsUrl[ Index ]);
			}
			// The opacity parameter is optional; it is left untouched when null or not an
			// OpacityProperty.
			if (OpacityParameter != null && (OpacityParameter as OpacityProperty) != null)
			{
				OpacityParameter.Value = Material.LoadTextureFromResources(Reward.ImageIconsUrl[ Index ]);
			}
		}
	}
}
