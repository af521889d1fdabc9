using System;
using System.Collections.Generic;
using System.IO;
using Ixtarex.Engine;
using Ixtarex.Engine.Editor;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.VSS
{
    [ComponentAttribute("Audio/VSS/AudioSettingsComponent")]
    [KeepInHeadlessMode(true)]
    public partial class AudioSettingsComponent : AbstractSettingsComponent, IPerformanceOptionApplier, IPropertyProvider, IVssFileSystemChangeHandler
    {
        VssFileSystemListener m_fileSystemChangeListener = null;

        Dictionary<string, LogLevel> m_logLevels = new Dictionary<string, LogLevel>(){
            {"Debug", LogLevel.Debug},
            {"Info", LogLevel.Info},
            {"Warning", LogLevel.Warning},
            {"Error", LogLevel.Error}};

        Dictionary<string, IVssUserParameter> m_vssUserParameters;

        [Choice("LogLevels")]
        public LogLevel CurrentLogLevel
        {
            set
            {
                VoxSoundSystemFramework.LogLevel logLevel;
                VoxSoundSystemFramework.LogLevelMap.TryGetValue(value, out logLevel);
                VssInteropApi.SetLogLevel((int)logLevel);
                Ixtarex.Logs.Log.LogLevel = value;
                EditorProperties.Instance.InvalidateValues();
            }
        }

        [TemplateIgnore(true)]
        public Dictionary<string, LogLevel> LogLevels
        {
            get { return m_logLevels; }
        }

        public AudioSettingsComponent()
        {
            CurrentLogLevel = LogLevel.Info;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            m_fileSystemChangeListener = VssFileSystemListener.GetInstance().FindVssFileSystemListener(GameApplication.Instance.DataPath, "Settings.vsssettings");
            if (m_fileSystemChangeListener == null)
            {
                m_fileSystemChangeListener = VssFileSystemListener.GetInstance().AddVssFileSystemListener(GameApplication.Instance.DataPath, "Settings.vsssettings");
            }
            m_fileSystemChangeListener.RegisterFileSystemChangeHandler(this);

            GetVssUserParameters();
            // The performance options that name a user parameter of the sound system set it.
            GameApplication.Instance?.FindSystem<PerformanceOptionSystem>()?.AddApplier(this);
        }

        protected override void OnDestroy()
        {
            GameApplication.Instance?.FindSystem<PerformanceOptionSystem>()?.RemoveApplier(this);
            if (m_fileSystemChangeListener != null)
            {
                m_fileSystemChangeListener.UnregisterFileSystemChangeHandler(this);
            }

            base.OnDestroy();
        }

        private void ReloadBank()
        {
#if ENGINE_VERSION_8
            Scene gameScene = GameEngine.Instance.GlobalScene.GetInstanceInScene<GameScene>().GetContentScene();
            List<AudioBankComponent> components = new List<AudioBankComponent>();
            gameScene.GetComponents<AudioBankComponent>(components);
            components.ForEach(c => (c as AudioBankComponent).BankPath = BankPath);
#endif
        }

        private void GetVssUserParameters()
        {
#if ENGINE_VERSION_7 || ENGINE_VERSION_8
            m_vssUserParameters = VssInteropApi.GetUserParameters();
#endif
        }

        public void SetPropertyValue(string name, object value)
        {
            if (m_vssUserParameters != null)
            {
                IVssUserParameter vssUserParameter;
                if (m_vssUserParameters.TryGetValue(name, out vssUserParameter))
                    vssUserParameter.SetParameterValue(name, value);
            }
        }

        public event EventHandler PropertyProviderChanged;
        private void OnPropertyProviderChanged(object sender, EventArgs e)
        {
            if (PropertyProviderChanged != null)
                PropertyProviderChanged.Invoke(sender, e);
        }

        public void OnChanged(FileSystemEventArgs e)
        {
            OnPropertyProviderChanged(this, null);
            GameObject.Scheduler.CallOnce(ReloadBankScheduled, e);
        }

        public void OnRenamed(RenamedEventArgs e)
        {
            OnChanged(e);
        }

        public void OnError(ErrorEventArgs e)
        {
        }

        private void ReloadBankScheduled(object x)
        {
            ReloadBank();
        }
    }
}
