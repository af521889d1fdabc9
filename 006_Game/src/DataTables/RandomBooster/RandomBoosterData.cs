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
    }
}
