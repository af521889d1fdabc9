using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Manhattan {
  /// <summary>
  /// These hooks hold no state and return without doing any work.
  /// </summary>
  public static class JAsync {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void FlushEvents() {
    }
    public static class Scheduler {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static void UpdateAllSchedulers() {
      }
    }
  }
}
