using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.RandomBooster
{
    public class RandomBoosterData
    {
        public string Reward { private set; get; }
        /// <summary>
        /// Weight is a float here, unlike the integer Weight of WeightedElement.
        /// </summary>
        public float Weight { private set; get; }
        public int MinAmount { private set; get; }
        public int MaxAmount { private set; get; }
        public int MinSegments { private set; get; }
        public int MaxSegments { private set; get; }
        public int RedBoosters { private set; get; }
        public int GreenBoosters { private set; get; }
        public int Lollipops { private set; get; }
        public int Leppers { private set; get; }
        public int Hammers { private set; get; }
        public int MultiHammers { private set; get; }
    }
}
