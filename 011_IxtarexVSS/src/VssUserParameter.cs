/*
 * Wraps the native sound system's user parameters as editable values behind IVssUserParameter: a
 * text kind, a path kind and a boolean kind. VssUserParameterHelper.Create chooses the kind from
 * the parameter's type and definition and turns the native system's text into the starting value.
 * Each wrapper caches its type, definition and last value, and its getters return that cache
 * without asking the native system. SetParameterValue sends only a changed value of the right CLR
 * type to VoxSoundSystemFramework.SetUserParameter as text, with the definition and type cast to
 * int.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Util;
using Ixtarex.Collections;
using Newtonsoft.Json;

namespace Ixtarex.VSS
{
	public class VssUserParameterString : IVssUserParameter
	{
		/// <summary>
		/// The type and definition are fixed at construction and are passed back to the native call
		/// as ints on every set.
		/// </summary>
		VssUserParameterType m_parameterType;
		VssUserParameterDefinition m_parameterDefinition;
		string m_stringValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public VssUserParameterString(VssUserParameterType parameterType, VssUserParameterDefinition parameterDefinition, string initialValue)
		{
			m_parameterType = parameterType;
			m_parameterDefinition = parameterDefinition;
			m_stringValue = initialValue;
		}

		#region IVssUserParameter Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Type GetPropertyType()
        {
            // The editor sees a string property no matter which VssUserParameterType this wrapper
            // was built with.
            return typeof(string);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssUserParameterType GetParameterType()
        {
            return m_parameterType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssUserParameterDefinition GetParameterDefinition()
        {
            return m_parameterDefinition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetParameterValue()
        {
            return m_stringValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Collections.Generic.IEnumerable<System.Attribute> GetParameterAttributes()
        {
            // A fresh empty array on each call, so plain text gets no editor hints.
            return new System.Attribute[0];
        }

        /// <summary>
        /// Only text is taken; a value that doesn't change reaches nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParameterValue(string label, object value)
				{
					// Anything that is not a string, null included, fails this cast and is
					// ignored.
					string stringValue = value as string;
					// Setting "abc" twice in a row makes one native call; the second call compares
					// equal and returns.
					if (stringValue != null && stringValue != m_stringValue)
					{
						// The cache changes only after the native call returns, so if that call
						// throws, the old value is kept.
						VoxSoundSystemFramework.SetUserParameter((int)m_parameterDefinition, (int)m_parameterType, stringValue);
						m_stringValue = stringValue;
					}
				}
		#endregion 
	}

	public class VssUserParameterPath : IVssUserParameter
	{
		VssUserParameterType m_parameterType;
		VssUserParameterDefinition m_parameterDefinition;
		string m_pathValue;
		/// <summary>
		/// Built per instance and returned as is from GetParameterAttributes, so the same list goes
		/// to every caller.
		/// </summary>
		List<FileNameAttribute> m_parameterAttributesList;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public VssUserParameterPath(VssUserParameterType parameterType, VssUserParameterDefinition parameterDefinition, string initialValue)
		{
			m_parameterType = parameterType;
			m_parameterDefinition = parameterDefinition;
			m_pathValue = initialValue;
			m_parameterAttributesList = new List<FileNameAttribute>();
			// A single filter labelled "AudioBank" that matches files ending in .vssbnk.
			m_parameterAttributesList.Add(new FileNameAttribute("AudioBank", "*.vssbnk"));
		}

		#region IVssUserParameter Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Type GetPropertyType()
        {
            return typeof(string);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssUserParameterType GetParameterType()
        {
            return m_parameterType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssUserParameterDefinition GetParameterDefinition()
        {
            return m_parameterDefinition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetParameterValue()
        {
            return m_pathValue;
        }

        /// <summary>
        /// A path names a sound bank file, so the editor offers bank files for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<System.Attribute> GetParameterAttributes()
        {
            // The returned list is the live field, not a copy.
            return m_parameterAttributesList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParameterValue(string label, object value)
          {
            string pathValue = value as string;
            // The same rules as the text kind apply: non-strings are ignored and an unchanged path
            // sends nothing.
            if (pathValue != null && pathValue != m_pathValue)
            {
                VoxSoundSystemFramework.SetUserParameter((int)m_parameterDefinition, (int)m_parameterType, pathValue);
                // Cached after the native call, as in the text kind.
                m_pathValue = pathValue;
            }
        }
		#endregion
	}

	public class VssUserParameterBoolean : IVssUserParameter
	{
		VssUserParameterType m_parameterType;
		VssUserParameterDefinition m_parameterDefinition;
		bool m_booleanValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public VssUserParameterBoolean(VssUserParameterType parameterType, VssUserParameterDefinition parameterDefinition, bool initialValue)
		{
			m_parameterType = parameterType;
			m_parameterDefinition = parameterDefinition;
			m_booleanValue = initialValue;
		}

		#region IVssUserParameter Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Type GetPropertyType()
        {
            // A boolean property for the editor, whatever the stored parameter type.
            return typeof(bool);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssUserParameterType GetParameterType()
        {
            return m_parameterType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssUserParameterDefinition GetParameterDefinition()
        {
            return m_parameterDefinition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetParameterValue()
        {
            // Returns a boxed bool.
            return m_booleanValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<System.Attribute> GetParameterAttributes()
        {
            return new System.Attribute[0];
        }

        /// <summary>
        /// The native system takes a flag as "1" or "0".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParameterValue(string label, object value)
            {
            // Only a boxed bool counts; an int 1 or the string "true" is ignored here.
            if (value is bool && (bool)value != m_booleanValue)
            {
                // Unlike the text kinds, the cache is updated before the native call, so it
                // already holds the new value if that call throws.
                m_booleanValue = (bool)value;
                VoxSoundSystemFramework.SetUserParameter((int)m_parameterDefinition, (int)m_parameterType, m_booleanValue ? "1" : "0");
            }
        }
        #endregion
    }

	public class VssUserParameterHelper
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssUserParameterHelper()
        {
        }

        /// <summary>
        /// The parameter of the kind its type and definition call for, holding the native system's
        /// text of its value: the setup bank's path as a path, a flag as a boolean, numbers as
        /// floats, the rest as text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IVssUserParameter Create(VssUserParameterType parameterType, VssUserParameterDefinition parameterDefinition, string value)
        {
            // Boolean and the two numeric types are matched first; every other type goes to the
            // default branch.
            switch (parameterType)
            {
                case VssUserParameterType.Boolean:
                    // Only "1" or "true" in any letter case gives true; "0", "yes", an empty
                    // string or null give false.
                    return new VssUserParameterBoolean(parameterType, parameterDefinition, value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase));
                case VssUserParameterType.Float32:
                case VssUserParameterType.Uint32:
                    float floatValue;
                    // The parse result is ignored: "abc" or null leaves floatValue at 0, and "1.5"
                    // reads as 1.5 in any culture because the invariant culture is used.
                    float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out floatValue);
                    // Uint32 values are held as floats too, using the same parsing.
                    return new VssUserParameterFloat(parameterType, parameterDefinition, floatValue);
                default:
                    // SetupBankPath becomes a path only when its type is neither boolean nor
                    // numeric; for those types the switch returns before this check.
                    if (parameterDefinition == VssUserParameterDefinition.SetupBankPath)
                    {
                        return new VssUserParameterPath(parameterType, parameterDefinition, value);
                    }
                    // Any other definition keeps its raw text unchanged.
                    return new VssUserParameterString(parameterType, parameterDefinition, value);
            }
        }
    }
}
