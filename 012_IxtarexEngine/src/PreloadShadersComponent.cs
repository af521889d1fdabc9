/*
 * Loads each configured level-of-detail file set into a temporary Mesh when the component is
 * created, then disposes that mesh once its asynchronous load completes, so no mesh is kept by the
 * component. Files can only be set, and a null list makes OnCreate do nothing.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Util;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    [Component("Preload Shaders", false)]
    [KeepInHeadlessMode(false)]
    public class PreloadShadersComponent : Component
    {
        [FileName("Files", "*.bdae")]
        // List of lods
        public List<List<string>> Files
        {
            set
            {
                files = value;
            }
        }

        private List<List<string>> files;
        public Task RunHandler = null;

        protected override void OnCreate()
        {
            if (files == null)
                return;

            foreach(var lod in files)
            {
                string path = AssetsContext.AssetPath;
                Mesh mesh = new Mesh();
                // Every lod gets its own Mesh but the same asset root path.
                var handler = mesh.LoadAsync(path, lod);
                handler.RunHandler.ContinueWith(t => {
                    mesh.Dispose();
                });
            }
        }
    }
}
