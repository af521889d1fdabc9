using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.VSS
{
    /// <summary>
    /// Enumerates the different user parameter types.
    /// </summary>
    public enum VssUserParameterType
    {
        /// <summary>
        /// Values are implicit, so String is 0 and each member's number depends on its position.
        /// Reordering or inserting members changes the stored numbers.
        /// </summary>
        String,
        Float32,
        Uint32,
        Boolean
    };

    /// <summary>
    /// Enumerates the VSS runtime user parameter definitions.
    /// </summary>
    public enum VssUserParameterDefinition
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a valid definition. Later members number themselves
        /// in order, so inserting one shifts every id after it. For example, adding a member before
        /// Enabled moves it from 7 to 8 and makes the trailing number comments stale.
        /// </summary>
        SetupBankPath = 1,       //1
        PlatformProfile,         //2
        /// <summary>
        /// The suffix gives each value's unit: Ms for milliseconds and Hz for hertz.
        /// </summary>
        SpeedOfSoundMs,          //3
        DriverOutputBufferDurationMs,//4
        UpdateThreadPeriodMs,    //5
        MixingSampleRateHz,      //6
        Enabled,                 //7
        AllowAudioRecording,     //8
    }

    /// <summary>
    /// Exposes a VSS runtime user parameter.
    /// </summary>
    public interface IVssUserParameter
    {
        /// <summary>
        /// Gets the <see cref="Type"/> of the property.
        /// </summary>
        /// <returns>The <see cref="Type"/> of the property.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Type GetPropertyType();

        /// <summary>
        /// Gets the <see cref="VssUserParameterType"/> of the property.
        /// </summary>
        /// <returns>The <see cref="VssUserParameterType"/> of the property.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        VssUserParameterType GetParameterType();

        /// <summary>
        /// Gets the <see cref="VssUserParameterDefinition"/> of the property.
        /// </summary>
        /// <returns>The <see cref="VssUserParameterDefinition"/> of the property.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        VssUserParameterDefinition GetParameterDefinition();

        /// <summary>
        /// Gets the value of the property.
        /// </summary>
        /// <returns>The value of the property in its <see cref="Type"/> from <see cref="GetPropertyType"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetParameterValue();

        /// <summary>
        /// Gets an arbitrary list of <see cref="Attribute"/>s attached to the property.
        /// </summary>
        /// <returns>An arbitrary list of <see cref="Attribute"/>s attached to the property.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<Attribute> GetParameterAttributes();

        /// <summary>
        /// Sets the value of the property.
        /// </summary>
        /// <param name="label">The label of the property.</param>
        /// <param name="value">The value for the property in its <see cref="Type"/> from <see cref="GetPropertyType"/>.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetParameterValue(string label, object value);
    };
}
