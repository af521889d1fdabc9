using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Iris;
using Iris.Files;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Project.Runtime.LayoutComponent;

namespace Game.SocialEvents.TemplateReaders
{
    /// <summary>
    /// The setter is private, so the path is null unless this class assigns it.
    /// </summary>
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
