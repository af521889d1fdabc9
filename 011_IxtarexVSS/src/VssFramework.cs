using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using Newtonsoft.Json;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.VSS
{
    public class AudioVariableDefinition

    {
        private string m_label;

        private float m_minimum;

        private float m_maximum;

        private float m_default;

        /// <summary>
        /// These four properties are write-only; the stored label and range cannot be read back
        /// through them.
        /// </summary>
        public string Label { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

        public float Minimum { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

        public float Maximum { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

        public float Default { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AudioVariableDefinition()
        {
        }
    }

    public class AudioStateSetDefinition
    {
        private string m_label;

        private List<string> m_states;

        public string Label { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

        public List<string> States { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AudioStateSetDefinition()
        {
        }           
    }

    /// <summary>
    /// Valid only on properties; placing it on a class or method fails to compile, and by default
    /// it cannot be repeated on one property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AudioActionAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AudioActionAttribute() {}
    }
}
