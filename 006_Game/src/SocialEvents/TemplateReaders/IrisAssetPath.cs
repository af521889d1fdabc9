/*
 * A template-readable value that holds one asset path, which only the class itself can set; a
 * newly created instance has a null path.
 */
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.TemplateReaders
{
    public sealed class IrisAssetPath : ISEMTemplateReadable
    {
        public IrisAssetPath()
        {
        }
        string assetPath;

        public string AssetPath
        {
            get => assetPath;
            private set => assetPath = value;
        }
    }
}
