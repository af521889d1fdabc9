/*
 * A PaintAreaBase subclass whose tag is written through a setter-only property offered from the
 * "Tags" choice list, and which can read the tag dictionary of the current campaign level's
 * settings.
 */
using System.Collections.Generic;
using Game.DataTables;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game.Scripts.PaintArea
{
    public class PaintAreaAffectedByTag : PaintAreaBase, IFastAccess
    {
        private string affectedByTag;

        [Choice("Tags")]
        public string AffectedByTag { set => affectedByTag = value; }

        /// <summary>
        /// Read from the level's settings again on every access.
        /// </summary>
        private Dictionary<string, string> Tags => Game.Components.Find.First<GameLogic>().CampaignLevelSettings.Tags;

        public PaintAreaAffectedByTag()
        {
        }
    }
}
