/*
 * Component that loads a game-object template by name and builds a GameObjectPool from it. Setting
 * TemplateName loads the template, which replaces the pool, which then receives the stored
 * settings. Preloading, initial size and maximum size are kept in fields so that each new pool
 * gets the latest values. The pool is disposed when the component stops or is disposed.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    #region Templated Components

    [Component("Object Pool", false)]
    public class ObjectPoolComponent : Component, IDisposable, IFastAccess
    {
        bool registered;

        GameObjectPool pool;
        int minSize;
        int maxSize;
        bool isForPreloading;
        string templateName;
        TObject template;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [Util.FileName("All", "*.*")]
        public string TemplateName
        {
            set
            {
                templateName = value;
                // Each assignment reloads the template and rebuilds the pool, even if the name is
                // unchanged.
                OnTemplateNameChanged();
            }
        }

        public bool IsForPreloading
        {
            set
            {
                // Stored like the sizes, so a pool created later gets it through OnPoolChanged.
                isForPreloading = value;
                if (pool != null)
                {
                    pool.IsForPreloading = value;
                }
            }
        }

        public int InitialSize
        {
            set
            {
                minSize = value;
                if (pool != null)
                {
                    pool.InitialSize = value;
                }
            }
        }

        public int MaxSize
        {
            set
            {
                maxSize = value;
                if (pool != null)
                {
                    pool.MaxSize = value;
                }
            }
        }

        protected virtual void OnTemplateNameChanged()
        {
            try
            {
                template = TemplateCollection.Instance.GetTemplate(templateName);
            }
            catch (TemplateLoadFailedException _ex)
            {
                // A failed load is logged and leaves a null template, so the pool is removed
                // rather than kept.
                template = null;
                Logs.Log.LogError(_ex.Message);
            }
            OnTemplateChanged();
        }

        protected virtual void OnTemplateChanged()
        {
            // The old pool is disposed before the new one is made, even when the new template is
            // null.
            if (pool != null)
                pool.Dispose();

            if (template == null)
            {
                // Reads GameObject and its Template for the message, so both must be set here.
                Logs.Log.LogWarning(string.Format("ObjectPoolComponent: Pool on object '{0} ({1})' uses null template", GameObject.Name, GameObject.Template.Name));
                pool = null;
                return;
            }

            // Built for this component's World.
            pool = new GameObjectPool(template, World);
            OnPoolChanged();
        }

        protected virtual void OnPoolChanged()
        {
            if (pool != null)
            {
                pool.IsForPreloading = isForPreloading;
                // InitialSize is stored in minSize, so the pool's initial size comes from that
                // field.
                pool.InitialSize = minSize;
                pool.MaxSize = maxSize;
            }
        }

        [InfoText]
        [System.ComponentModel.Browsable(true)]
        public string Usage
        {
            get
            {
                // Fixed help text with no dependence on the component's state.
                return "The object pooling component is used to create, manage and recycle game objects. \n\n" +
                    "To use, assign the component with a game object template then get/put objects from that pool. More info at http://docs.example/object-pool";
            }
        }

        [System.ComponentModel.Browsable(false)]
        public TObject Template
        {
            get
            {
                return template;
            }
        }

        // Callbacks
        public ObjectPoolComponent()
            : base()
        {

        }

        public override void OnStop()
        {
            // The pool is released before the base class stops.
            DisposePool();

            base.OnStop();
        }

        public void DisposePool()
        {
            if (pool != null)
            {
                pool.Dispose();
                // Setting the field to null makes repeated calls, such as OnStop followed by
                // Dispose, do nothing.
                pool = null;
            }
        }

        public void Dispose()
        {
            DisposePool();
        }

        /// <summary>
        /// No fast-access tokens are handled.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    #endregion
}
