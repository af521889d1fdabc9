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
            public List<Exception> Exceptions { set { exceptions = value; } }
            public List<string> ErrorDetails { set { errorDetails = value; } }
            public bool Valid { set { valid = value; } }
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
            internal AssemblyVerificationArgs(string assemblyName, AssemblyLoadStatus status) {}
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
    }
    
}
