/*
 * Loads the icon for a set of rewards. LoadIcon builds a template name from QuantifiedRewards
 * through RewardIconTemplateNameGenerator. It passes the name to Load when Render is set, and
 * otherwise instantiates the prefab of that name.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game.Rewards;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Screens.DegradingWinStreakEventScreen
{
    public partial class RewardIconLoader
    {
        private IReadOnlyCollection<QuantifiedReward> quantifiedRewards;
        private MovieClip render;
        private CancellationToken cancellationToken;
        
        public IReadOnlyCollection<QuantifiedReward> QuantifiedRewards
        {
            set { quantifiedRewards = value; }
        }

        public MovieClip Render
        {
            set { render = value; }
        }

        public CancellationToken CancellationToken
        {
            set { cancellationToken = value; }
        }

        /// <summary>
        /// An async void method cannot be awaited by callers, and an exception after its first
        /// await is raised on the synchronization context instead of being returned.
        /// </summary>
        public async void LoadIcon()
        {
            var nameGenerator = new RewardIconTemplateNameGenerator
            {
                QuantifiedRewards = quantifiedRewards
            };
            
            // This must run before TemplateName is read; until then the name is null.
            nameGenerator.GenerateTemplateName();

            var templateName = nameGenerator.TemplateName;
            
            if (render != null)
            {
                Load(templateName);
                return;
            }

            await LoadIconRoutine(templateName);
        }

        async Task<GameObject> LoadIconRoutine(string templateName)
        {
            // Example: the template name CM_RewardItem_2h becomes the path
            // "Data/UI/Prefabs/CM_RewardItem_2h".
            return await GameObjectHelper.AnyPlatformInstantiatePrefab("Data/UI/Prefabs/" + templateName);
        }
    }
}
