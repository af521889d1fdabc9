/*
 * Component that stores a list of painter entries. Each entry pairs a bucket colour with a paint
 * count. The editor chooses the colour from the Tags property. Tags lists the current campaign
 * level's tags whose key contains "Paintable", plus a "None" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Scripts.Events;
using Ixtarex.Util;

namespace Game.Components
{
    public class BucketPainter : Ixtarex.Engine.Component
    {
        public class PainterParams
        {
            private string bucketColor;
            private int numOfPaint;

            [Choice("Tags")] public string BucketColor { set => bucketColor = value; }

            public int NumOfPaint { set => numOfPaint = value; }

            private Dictionary<string, string> Tags
            {
                get
                {
                    // Rebuilt on each read from the current level settings, so the choices follow
                    // whichever level is loaded.
                    Dictionary<string, string> tmp = Find.First<Game.Scripts.GameLogic>().CampaignLevelSettings
                        .Tags.Where(s => s.Key.Contains("Paintable"))
                        .ToDictionary(x => x.Key, x => x.Value);

                    // Cannot collide with a filtered key, because "None" does not contain
                    // "Paintable".
                    tmp.Add("None", "None");
                    return tmp;
                }
            }
        }

        private List<PainterParams> bucketPainterParams;

        [List(true, true, true)]
        public List<PainterParams> BucketPainterParams
        {
            set => bucketPainterParams = value;
        }
    }
}
