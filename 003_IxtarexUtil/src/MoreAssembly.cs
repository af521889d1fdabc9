using System;
using System.Reflection;
using System.Collections.Generic;

namespace Ixtarex.Util
{
    /*
        Contains some usefull functions to manipulate assemblies
    */
    public static class MoreAssembly
    {
        /// <summary>
        /// Internal, so only this assembly can build a status; outside code sees it only through
        /// AssemblyVerificationArgs.
        /// </summary>
        internal class AssemblyLoadStatus
        {
            List<Exception> exceptions;
            List<string> errorDetails;
            bool valid;

            /// <summary>
            /// These properties are set-only; the values are read back through
            /// AssemblyVerificationArgs rather than here.
            /// </summary>
            public List<Exception> Exceptions { get { return exceptions; } set { exceptions = value; } }
            public List<string> ErrorDetails { get { return errorDetails; } set { errorDetails = value; } }
            public bool Valid { get { return valid; } set { valid = value; } }
        }

        /*
            Class sent to event AssemblyFailedVerification parsed from Exception args
        */
        public class AssemblyVerificationArgs
        {
            string assemblyName;
            AssemblyLoadStatus status;

            /*
                Returns list of errors
            */
            public IEnumerable<Exception> Exceptions { get; }
            
            /*
                Returns list of error details as a string list
            */
            public IEnumerable<string> ErrorDetails { get; }

            /*
                Returns true if assembly passed all verification
            */
            public bool Valid { get; }

            public string AssemblyName { get; private set; }

            /// <summary>
            /// The constructor is internal, so event handlers outside this assembly receive these
            /// args but cannot create them.
            /// </summary>
            internal AssemblyVerificationArgs(string assemblyName, AssemblyLoadStatus status)
            {
                this.assemblyName = assemblyName;
                this.status = status;
                AssemblyName = assemblyName;
                Exceptions = status.Exceptions;
                ErrorDetails = status.ErrorDetails;
                Valid = status.Valid;
            }
        }

        /*
            Event delivered when an assembly fails one of the following verification tests.
            It is not promised that the framework won't fail unexpectedly (including empty exceptions) if anyone of them is not executed correctly.
            This event doesn't works for Editors. In editors the verification only works when using method:
                AppDomain.CurrentDomain.Load()
        */
        public delegate void InvalidAssemblyEventHandler(object sender, AssemblyVerificationArgs args);

        /*
            Called if some assembly loaded in AppDomain.CurrentDomain failed to verify
        */
        public static event InvalidAssemblyEventHandler AssemblyFailedVerification;

        /*
            Called every time an assembly is loaded in AppDomain.CurrentDomain
        */
        public static event AssemblyLoadEventHandler AssemblyLoad ;        

        /// <summary>
        /// Subscribing to either event runs this first, so only assemblies loaded from then on are
        /// reported.
        /// </summary>
        static MoreAssembly()
        {
            AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
        }

        static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            AssemblyLoad?.Invoke(sender, args);

            var status = Verify(args.LoadedAssembly);
            if (status.Valid == false)
                AssemblyFailedVerification?.Invoke(sender, new AssemblyVerificationArgs(args.LoadedAssembly.FullName, status));
        }

        /// <summary>
        /// An assembly passes when every one of its types loads; otherwise the status holds the
        /// loader's exceptions and their messages.
        /// </summary>
        static AssemblyLoadStatus Verify(Assembly assembly)
        {
            var status = new AssemblyLoadStatus { Exceptions = new List<Exception>(), ErrorDetails = new List<string>(), Valid = true };
            try
            {
                assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                status.Valid = false;
                foreach (var loaderException in e.LoaderExceptions)
                {
                    if (loaderException == null)
                        continue;
                    status.Exceptions.Add(loaderException);
                    status.ErrorDetails.Add(loaderException.Message);
                }
            }
            return status;
        }
    }
    
}
