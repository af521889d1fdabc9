using static Ixtarex.Engine.GameApplication;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    [DependsOn(typeof(FileSystemManager))]
    public class TemplateSystem : ISystem
    {
        private bool templateInitialized;
        private Ixtarex.Util.ThreadPool threadPool;

        public event Action PreDataChanged;
        public event Action PostDataChanged;

        /// <summary>
        /// Game objects are built from templates with their components and children.
        /// </summary>
        static TemplateSystem()
        {
            TemplateActivator.AddConverter(new Templates.GameObjectConverter());
        }

        [Preserve]
        public TemplateSystem()
        {
        }

        /// <summary>
        /// Template setup runs once here; the flag turns later calls into no-ops until OnDestroy or
        /// a data change clears it.
        /// </summary>
        void ISystem.OnCreate()
        {
            // The loading pool is there before the systems that load templates are created.
            this.threadPool = GameApplication.LoadingThreadPool;
            InitTemplates();
            GameApplication.Instance.DataChanged += TemplateSystem_DataChanged;
        }

        void ISystem.OnUpdate(double dt)
        {
        }

        void ISystem.OnDestroy()
        {
            GameApplication.Instance.DataChanged -= TemplateSystem_DataChanged;
            templateInitialized = false;
            // The hooks reach this application's file system and loading pool, which end with it.
            TemplateReader.FileExists = null;
            TemplateReader.FileOpenRead = null;
            TemplateManager.RunHandler = null;
        }

        internal void SetThreadPool(Ixtarex.Util.ThreadPool threadPool)
        {
            this.threadPool = threadPool;
        }

        /// <summary>
        /// Templates are read from the data paths, as JSON unless a reader is registered for their
        /// extension, and loaded on the loading thread pool once it is handed in.
        /// </summary>
        private void InitTemplates()
        {
            if (templateInitialized)
                return;

            var fileSystem = GameApplication.Instance.FindSystem<FileSystemManager>();
            TemplateReader.FileExists = path => fileSystem.FindDataFile(path) != null;
            TemplateReader.FileOpenRead = path => File.OpenRead(fileSystem.FindDataFile(path) ?? path);
            TemplateReader.RegisterDefaultReader(typeof(JsonTemplateReader));
            TemplateWriter.RegisterDefaultWriter(typeof(JsonTemplateWriter));
            TemplateManager.RunHandler = read =>
            {
                if (this.threadPool == null)
                    return Task.Run(read);
                TObject template = null;
                return this.threadPool.Enqueue(() => template = read()).ContinueWith(run =>
                {
                    run.GetAwaiter().GetResult();
                    return template;
                }, TaskScheduler.Default);
            };

            templateInitialized = true;
        }

        /// <summary>
        /// The flag must be cleared before InitTemplates, which returns early while it is set.
        /// Listeners get PreDataChanged before the reload and PostDataChanged after it.
        /// </summary>
        private void TemplateSystem_DataChanged(object sender, DataChangedEventArgs e)
        {
            PreDataChanged?.Invoke();
            templateInitialized = false;
            InitTemplates();
            PostDataChanged?.Invoke();
        }
    }
}
