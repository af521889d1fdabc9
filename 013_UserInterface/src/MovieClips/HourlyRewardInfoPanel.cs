/*
 * Fills a reward info panel for one level. Init writes the level number, then picks the
 * LevelTierData rows whose LevelAppearance equals that level, with duplicates removed by
 * LevelTierDataComparer. For each row it takes the matching infoGroub slot by position, sets that
 * slot's time text, and switches the slot's sub-elements visible or hidden.
 */
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class HourlyRewardInfoPanel : Control
  {
    public MovieClip bg;
    public HeaderOrange header;
    public Textfield textLevel;
    public Textfield textLevelAmount;
    public HourlyRewardInfoText info1;
    public HourlyRewardInfoText info2;
    public HourlyRewardInfoText info3;
    public HourlyRewardInfoText info4;
    public HourlyRewardInfoText info5;
    public HourlyRewardInfoText info6;
    public List<HourlyRewardInfoText> infoGroub;

    public void Init(int index, List<LevelTierData> levelTierDataTable, List<TierData> tierDataTable)
    {
      this.textLevelAmount.text = index.ToString();
      // If no rows match, the loop below is skipped and only the level number changes. Otherwise
      // infoGroub must hold at least this many entries.
      int count = levelTierDataTable.Where<LevelTierData>(elem => elem.LevelAppearance == index).Distinct<LevelTierData>(new LevelTierDataComparer()).Count<LevelTierData>();
      if (count < 1)
        return;
      for (int index1 = 0; index1 < count; ++index1)
      {
        HourlyRewardInfoText hourlyRewardInfoText = this.infoGroub[index1];
        LevelTierData levelTierData = levelTierDataTable.Where<LevelTierData>(elem => elem.LevelAppearance == index).Distinct<LevelTierData>(new LevelTierDataComparer()).ToList<LevelTierData>()[index1];
        // Indexing [0] on an empty list throws, so every row's Tier must match some TierData Id.
        TierData tierData = tierDataTable.Where<TierData>(elem => elem.Id == levelTierData.Tier).ToList<TierData>()[0];
        hourlyRewardInfoText.textBoosterAmount.Visible = false;
        hourlyRewardInfoText.textColon.Visible = false;
        hourlyRewardInfoText.textGold.Visible = false;
        hourlyRewardInfoText.textPlus.Visible = false;
        // Uses whole division and remainder by 60, padding the remainder to two digits: 125 gives
        // "2:05", and 60 gives "1:00".
        hourlyRewardInfoText.textTime.text = levelTierData.TimeSinceStart / 60 + ":" + (levelTierData.TimeSinceStart % 60 < 10 ? "0" : "") + levelTierData.TimeSinceStart % 60;
        hourlyRewardInfoText.booster.Visible = false;
        hourlyRewardInfoText.iconSc.Visible = false;
        hourlyRewardInfoText.booster.Visible = true;
        hourlyRewardInfoText.textColon.Visible = true;
        hourlyRewardInfoText.textGold.Visible = true;
      }
    }
  }
}
