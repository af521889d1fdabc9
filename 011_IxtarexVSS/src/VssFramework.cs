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
        public string Label { [MethodImpl(MethodImplOptions.NoInlining)] set { m_label = value; } }

        public float Minimum { [MethodImpl(MethodImplOptions.NoInlining)] set { m_minimum = value; } }

        public float Maximum { [MethodImpl(MethodImplOptions.NoInlining)] set { m_maximum = value; } }

        public float Default { [MethodImpl(MethodImplOptions.NoInlining)] set { m_default = value; } }

        /// <summary>
        /// The value a game parameter component starts from when this parameter is chosen.
        /// </summary>
        public float DefaultValue { get { return m_default; } }

        /// <summary>
        /// The members below are the bank's own names for a game parameter (its "Game Parameters"
        /// entries), which the sound system fills when it reads a bank.
        /// </summary>
        public string label { get { return m_label; } set { m_label = value; } }

        public float min { get { return m_minimum; } set { m_minimum = value; } }

        public float max { get { return m_maximum; } set { m_maximum = value; } }

        public float defaultValue { get { return m_default; } set { m_default = value; } }

        public bool @continue;

        public ulong id;

        public bool isGlobal;

        public string platformGuid;

        public string profileGuid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AudioVariableDefinition()
        {
        }
    }

    public class AudioStateSetDefinition
    {
        private string m_label;

        private List<string> m_states;

        public string Label { [MethodImpl(MethodImplOptions.NoInlining)] set { m_label = value; } }

        public List<string> States { [MethodImpl(MethodImplOptions.NoInlining)] set { m_states = value; } }

        /// <summary>
        /// The set's states in order; none until they are given.
        /// </summary>
        public IEnumerable<string> StateNames { get { return m_states ?? new List<string>(); } }

        /// <summary>
        /// The first state of the set, or null for a set with no states.
        /// </summary>
        public string DefaultStateName { get { return m_states != null && m_states.Count > 0 ? m_states[0] : null; } }

        /// <summary>
        /// The members below are the bank's own names for a state set (its "State Sets" entries),
        /// which the sound system fills when it reads a bank.
        /// </summary>
        public string label { get { return m_label; } set { m_label = value; } }

        public string guid;

        public string platformGuid;

        public string profileGuid;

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
