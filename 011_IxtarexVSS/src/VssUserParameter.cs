using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Util;
using Ixtarex.Collections;
using Newtonsoft.Json;

namespace Ixtarex.VSS
{
	/// <summary>
	/// One of three IVssUserParameter kinds; each keeps its type and definition next to a value of
	/// its own kind, here plain text.
	/// </summary>
	public class VssUserParameterString : IVssUserParameter
	{
		VssUserParameterType m_parameterType;
		VssUserParameterDefinition m_parameterDefinition;
		string m_stringValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public VssUserParameterString(VssUserParameterType parameterType, VssUserParameterDefinition parameterDefinition, string initialValue)
		{
		}

		#region IVssUserParameter Members
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParameterValue(string label, object value)
				{
				}
		#endregion 
	}

	public class VssUserParameterPath : IVssUserParameter
	{
		VssUserParameterType m_parameterType;
		VssUserParameterDefinition m_parameterDefinition;
		string m_pathValue;
		/// <summary>
		/// Only the path kind carries FileNameAttribute entries; the string and boolean kinds hold
		/// none.
		/// </summary>
		List<FileNameAttribute> m_parameterAttributesList;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public VssUserParameterPath(VssUserParameterType parameterType, VssUserParameterDefinition parameterDefinition, string initialValue)
		{
		}

		#region IVssUserParameter Members
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParameterValue(string label, object value)
          {
        }
		#endregion
	}

	public class VssUserParameterBoolean : IVssUserParameter
	{
		VssUserParameterType m_parameterType;
		VssUserParameterDefinition m_parameterDefinition;
		bool m_booleanValue;

        /// <summary>
        /// NoInlining keeps this constructor out of callers' code, so it always shows as its own
        /// frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public VssUserParameterBoolean(VssUserParameterType parameterType, VssUserParameterDefinition parameterDefinition, bool initialValue)
		{
		}

		#region IVssUserParameter Members
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParameterValue(string label, object value)
            {
        }
        #endregion
    }

	public class VssUserParameterHelper
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssUserParameterHelper()
        {
        }
    }
}
