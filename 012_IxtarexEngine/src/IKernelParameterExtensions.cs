/*
 * Passes an object-typed value to IKernelParameter.SetValue by casting it to
 * glitch.core.IReference; a non-null value of another type throws InvalidCastException.
 */
namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

   public static class IKernelParameterExtensions
   {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      public static void SetValueObject(this IKernelParameter parameter, object value)
      {
         parameter.SetValue((glitch.core.IReference)value);
      }
   }
}
