using System;
using System.IO;
#if ENGINE_VERSION_8
using Ixtarex.Engine.Platform;
#endif
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.VSS
{
    [KeepInHeadlessMode(false)]
    [ComponentAttribute("Audio/VSS/AudioBank")]
    class AudioBankComponent : Component, IVssFileSystemChangeHandler
    {
        [FileName("AudioBank", "info.vssbnk")]
        public String BankPath
        { set { m_bankPath = value; } }

        String m_bankPath;
        const UInt32 k_nInvalidID = UInt32.MaxValue;
        UInt32 m_bankId = k_nInvalidID;
        VssFileSystemListener m_fileSystemChangeListener = null;

        protected override void OnCreate()
        {
            base.OnCreate();
            LoadBank();
        }

        protected override void OnDestroy()
        {
            UnloadBank();
            base.OnDestroy();
        }

        void LoadBank()
        {
            try
            {
                if (m_bankPath != null)
                    m_bankId = VssInteropApi.LoadFileBank(m_bankPath);
                m_fileSystemChangeListener = VssFileSystemListener.GetInstance().FindVssFileSystemListener(System.IO.Path.GetDirectoryName(m_bankPath), System.IO.Path.GetFileName(m_bankPath));
                if (m_fileSystemChangeListener == null)
                {
                    m_fileSystemChangeListener = VssFileSystemListener.GetInstance().AddVssFileSystemListener(System.IO.Path.GetDirectoryName(m_bankPath), System.IO.Path.GetFileName(m_bankPath));
                }
                m_fileSystemChangeListener.RegisterFileSystemChangeHandler(this);
            }
            catch (Exception ex)
            {
                Ixtarex.Logs.Log.LogError(GetType().Name, ex.Message);
            }
        }

        void UnloadBank()
        {
            if (m_bankId != k_nInvalidID)
            {
                VssInteropApi.UnloadBank(m_bankId);
                m_bankId = k_nInvalidID;
            }

            if (m_fileSystemChangeListener != null)
            {
                m_fileSystemChangeListener.UnregisterFileSystemChangeHandler(this);
            }
        }

        public void OnChanged(FileSystemEventArgs e)
        {
            GameObject.Scheduler.CallOnce(ReloadBankOnChange, e);
        }

        public void OnRenamed(RenamedEventArgs e)
        {
            GameObject.Scheduler.CallOnce(ReloadBankOnRename, e);
        }

        public void OnError(ErrorEventArgs e)
        {
        }

        private void ReloadBankOnChange(object x)
        {
            UnloadBank();
            LoadBank();
        }

        private void ReloadBankOnRename(object x)
        {
            UnloadBank();
            LoadBank();
        }
    }
}
