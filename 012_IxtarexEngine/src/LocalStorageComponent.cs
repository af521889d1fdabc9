using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Online Platform/Business/Local Storage", true), KeepInHeadlessMode(false)]
    public class LocalStorageComponent : Component, IDataProvider    
    {
        // JSON
        public virtual string FileName { get; }
        /// <summary>
        /// JSON data for this component; protected so subclasses read and write it directly.
        /// </summary>
        protected JObject mData;

        public LocalStorageComponent()
        {

        }

        public override void OnStop()
        {
        }

        public virtual void Set(string key, JToken value)
        {

        }
    }
}
