using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Manhattan {
  /// <summary>
  /// Pumps the native asynchronous layer: flushes its queued events (which run the managed
  /// callbacks) and updates its schedulers.
  /// </summary>
  public static class JAsync {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void FlushEvents() {
      AssetManager.jasync_FlushEvents();
    }
    public static class Scheduler {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static void UpdateAllSchedulers() {
        AssetManager.jasync_Scheduler_UpdateAllSchedulers();
      }
    }
  }
}
