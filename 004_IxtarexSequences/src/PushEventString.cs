using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
  /// <summary>
  /// Event delegate for managed string event
  /// </summary>
  /// <param name="eventName"></param>
  public delegate void PushEventManagedStringCallback([CallerMemberName]string eventName = null);

  /// <summary>
  /// Event delegate for native string event
  /// </summary>
  /// <param name="nativeString"></param>
  public delegate void PushEventNativeStringCallback(IntPtr nativeString);
}
