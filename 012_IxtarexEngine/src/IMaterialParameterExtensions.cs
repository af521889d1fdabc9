using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
public static class IMaterialParameterExtensions
{
    /// <summary>
    /// Sets a parameter value from an object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	 public static void SetValueObject(this IMaterialParameter parameter, object value)
	 {
	 }
    
    /// <summary>
    /// Sets a Texture with the given name and optional wrap mode
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	 public static void SetTexture(this IMaterialParameter parameter, string value, TextureWrap.Modes? wrapMode = null)
	 {
	 }
	 
	 
} // IMaterialParameterExtensions

} // Ixtarex
