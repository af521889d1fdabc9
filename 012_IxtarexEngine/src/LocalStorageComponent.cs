using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Keeps a JSON object of values in a file of the save location, read when the component
    /// starts and written when it stops (or on Save).
    /// </summary>
    [Component("Online Platform/Business/Local Storage", true), KeepInHeadlessMode(false)]
    public class LocalStorageComponent : Component, IDataProvider    
    {
        // JSON
        /// <summary>
        /// The file under the save location: the component's type name unless a subclass names one.
        /// </summary>
        public virtual string FileName { get { return GetType().Name + ".json"; } }
        /// <summary>
        /// JSON data for this component; protected so subclasses read and write it directly.
        /// </summary>
        protected JObject mData;

        /// <summary>
        /// False once the data changed since it was last written.
        /// </summary>
        public bool IsBackedUp { get; set; }

        public LocalStorageComponent()
        {
            mData = new JObject();
        }

        public override void OnStart()
        {
            base.OnStart();
            Load();
        }

        public override void OnStop()
        {
            Save();
            base.OnStop();
        }

        /// <summary>
        /// Reads the file again; a file that is not there, or holds no JSON object, gives no values.
        /// </summary>
        public virtual void Load()
        {
            string text = null;
            using (var stream = new TalrolinStream(FileName, TalrolinStream_private.LocationType.Save, TalrolinStream_private.OpenMode.Read))
            {
                if (stream.IsOpen && stream.CanRead)
                {
                    using (var reader = new StreamReader(stream, Encoding.UTF8))
                        text = reader.ReadToEnd();
                }
            }
            JObject data = null;
            try
            {
                data = string.IsNullOrWhiteSpace(text) ? null : JObject.Parse(text);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
            }
            mData = data ?? new JObject();
            IsBackedUp = true;
        }

        public virtual void Save()
        {
            byte[] bytes = Encoding.UTF8.GetBytes(mData.ToString());
            using (var stream = new TalrolinStream(FileName, TalrolinStream_private.LocationType.Save, TalrolinStream_private.OpenMode.Write))
                stream.Write(bytes, 0, bytes.Length);
            IsBackedUp = true;
        }

        public virtual JToken Get(string key)
        {
            return key == null ? null : mData[key];
        }

        public virtual void Set(string key, JToken value)
        {
            mData[key] = value;
            IsBackedUp = false;
        }
    }
}
