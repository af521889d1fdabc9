/*
 * Splits one reward image entry of the form name,amount into an image name, an amount and a bundle
 * flag.
 */
using Newtonsoft.Json.Linq;

namespace Game.DailyLogin
{
    public class RewardImageData
    {
        public bool IsBundle { private set; get; }
        public string ImageName { private set; get; }
        public int Amount { private set; get; }
        
        public RewardImageData(string RewardImageData)
        {
            // "bundle_gold,5" counts as a bundle, but "bundle" alone does not, since it is not
            // longer than six characters.
            IsBundle = RewardImageData.Length > 6 && RewardImageData.Substring(0,6).Contains("bundle");

            string[] data = RewardImageData.Split(',');
            ImageName = data[0];
            Amount = 0;
            
            if (data.Length > 1)
            {
                // A missing or non-numeric amount leaves 0, so "gold,x" gives Amount 0.
                int.TryParse(data[1],out int amount);
                Amount = amount;
            }
        }
    }
}
