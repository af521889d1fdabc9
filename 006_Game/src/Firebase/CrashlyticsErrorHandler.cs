/*
 * Reports template errors to Firebase Crashlytics as logged error strings: missing node types,
 * missing properties, missing references and ignored references. Template exceptions are logged
 * only when LogException is set. They are then passed to an optional inner handler given through
 * ErrorHandler, so this handler can wrap another one. Both settings can only be written.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Game.Firebase
{
    public class CrashlyticsErrorHandler : ITemplateErrorHandler
    {
        private bool _logException;
        private ITemplateErrorHandler _errorHandler;

        /// <summary>
        /// Read only by OnTemplateException; it defaults to false, so template exceptions go
        /// unlogged unless this is set.
        /// </summary>
        public bool LogException { set => _logException = value; }
        public ITemplateErrorHandler ErrorHandler { set => _errorHandler = value; }

        void ITemplateErrorHandler.OnNodeTypeNotFound(TNode node)
        {
            FirebaseCrashlytics.LogError($"Node type not found {node}");
        }

        void ITemplateErrorHandler.OnPropertyNotFound(object instance, TName name)
        {
            FirebaseCrashlytics.LogError($"Property not found {instance.GetType().FullName}.{name}");
        }

        void ITemplateErrorHandler.OnReferenceNotFound(string referencePath)
        {
            FirebaseCrashlytics.LogError($"Reference not found {referencePath}");
        }

        void ITemplateErrorHandler.OnReferenceIgnored(object instance, TName name, string path, string referee)
        {
            // A null instance leaves the type part empty, so the message reads ".name" after the
            // label.
            FirebaseCrashlytics.LogError($"Reference ignored {instance?.GetType().FullName}.{name} {referee}");
        }

        void ITemplateErrorHandler.OnTemplateException(TObject tobject, string fileName, Exception e)
        {
            // Logged only when LogException is set; the exception also goes on to ErrorHandler.
            if (_logException)
                FirebaseCrashlytics.LogError($"Template exception in {fileName}: {e}");
            _errorHandler?.OnTemplateException(tobject, fileName, e);
        }
    }
}
