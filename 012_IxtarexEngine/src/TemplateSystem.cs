using GameApplication;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;

namespace Ixtarex.Engine
{
    [DependsOn(typeof(FileSystemManager))]
    public class TemplateSystem : ISystem
    {
        private bool templateInitialized;
        private Ixtarex.Util.ThreadPool threadPool;

        public event Action PreDataChanged;
        public event Action PostDataChanged;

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
            InitTemplates();
        }

        void ISystem.OnUpdate(double dt)
        {
        }

        void ISystem.OnDestroy()
        {
            templateInitialized = false;
        }

        internal void SetThreadPool(Ixtarex.Util.ThreadPool threadPool)
        {
            this.threadPool = threadPool;
        }

        private void InitTemplates()
        {
            if (templateInitialized)
                return;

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
