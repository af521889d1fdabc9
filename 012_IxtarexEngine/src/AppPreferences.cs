/*
 * Gives managed code static access to a native preference store: each public getter or setter
 * turns its string arguments into native memory, calls the matching entry point and frees that
 * memory in a finally block, so no native copy outlives the call. Keys go through WithKey, which
 * pairs Utils.PointerHelper.PointerFromString with Free, while the two string overloads do the
 * same by hand for both key and value. Separately, an instance can hold a native pointer set by
 * InitSelf and released by Dispose, which runs the Disposing handlers first and destroys the
 * native object only when autoDestroy is set.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
  public class AppPreferences : IDisposable, INativeReference
  {
    /// <summary>
    /// Native object pointer; zero until InitSelf sets it, and zero again after CloseHandle.
    /// </summary>
    [TemplateIgnore(true)]
    private IntPtr self;
    /// <summary>
    /// Handlers added through the Disposing event, run by CloseHandle before the native object is
    /// destroyed so they can still use self.
    /// </summary>
    private Action disposingHandler;
    /// <summary>
    /// When false, closing clears self but leaves the native object alive.
    /// </summary>
    private bool autoDestroy;
    /// <summary>
    /// Set by CloseHandle once the handlers have returned; any later close then returns at once.
    /// </summary>
    private bool disposed;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void AppPreferences_Destruct(IntPtr self);

    /// <summary>
    /// Bool returns and bool parameters in these imports travel as one byte, matching U1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool AppPreferences_PreferenceExists(IntPtr key);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr AppPreferences_GetPreferenceAsString(IntPtr key, IntPtr defaultValue);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern int AppPreferences_GetPreferenceAsInt(IntPtr key, int defaultValue);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern float AppPreferences_GetPreferenceAsFloat(IntPtr key, float defaultValue);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool AppPreferences_GetPreferenceAsBool(IntPtr key, [MarshalAs(UnmanagedType.U1)] bool defaultValue);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void AppPreferences_SetPreference(IntPtr key, [MarshalAs(UnmanagedType.U1)] bool defaultValue);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void AppPreferences_SetPreference0(IntPtr key, int defaultValue);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void AppPreferences_SetPreference1(IntPtr key, float defaultValue);

    /// <summary>
    /// The suffixes 0, 1 and 2 select the int, float and string setters; this one takes the value
    /// as a native string pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void AppPreferences_SetPreference2(IntPtr key, IntPtr defaultValue);

    [MethodImpl(MethodImplOptions.NoInlining)]
    static AppPreferences()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadPreferences()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SavePreferences()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void GameApplication_AppResumed()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void LoadProperty(Type classType, PropertyInfo property)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void SaveProperty(AbstractSettingsComponent comp, Type classType, PropertyInfo property)
    {
    }

    [TemplateIgnore(true)]
    IntPtr INativeReference.Self
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return self; }
    }

    protected event Action Disposing
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        disposingHandler += value;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        disposingHandler -= value;
      }
    }

    /// <summary>
    /// Must run before self is used; a second call overwrites self without closing the pointer it
    /// held.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void InitSelf(IntPtr _self, bool autoDestroy = true)
    {
      self = _self;
      this.autoDestroy = autoDestroy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CloseHandle()
    {
      if (disposed)
        return;
      // If a handler throws, disposed stays false and the native object is kept, so a later
      // Dispose runs the handlers again.
      disposingHandler?.Invoke();
      disposed = true;
      // With autoDestroy false or no pointer set, nothing native is destroyed, yet self is still
      // cleared below.
      if (autoDestroy && self != IntPtr.Zero)
        AppPreferences_Destruct(self);
      self = IntPtr.Zero;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {
      // Forwards so that disposing through the interface or through the class takes the same path.
      Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      // Goes through the virtual Dispose2 so a subclass can add its own cleanup; an override that
      // skips the base call leaves the handle open.
      Dispose2(true);
      GC.SuppressFinalize(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing)
    {
      CloseHandle();
    }

    /// <summary>
    /// The public overloads pair with the native setters by argument type; the bool overload keeps
    /// the one-byte U1 layout.
    /// </summary>
    /// <summary>
    /// Calls native code with a native copy of key, freed once the call has returned.
    /// </summary>
    private static T WithKey<T>(string key, Func<IntPtr, T> call)
    {
      IntPtr keyPtr = Utils.PointerHelper.PointerFromString(key);
      try
      {
        return call(keyPtr);
      }
      finally
      {
        Utils.PointerHelper.Free(keyPtr);
      }
    }

    private static void WithKey(string key, Action<IntPtr> call)
    {
      // Wraps the action in a function returning a dummy true so the generic overload's
      // try/finally also covers calls with no result.
      WithKey(key, keyPtr => { call(keyPtr); return true; });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool PreferenceExists(string key)
    {
      return WithKey(key, AppPreferences_PreferenceExists);
    }

    /// <summary>
    /// The getters pair with the setters by value type, and answer defaultValue for a key that
    /// was never set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetPreference(string key, bool defaultValue)
    {
      return WithKey(key, keyPtr => AppPreferences_GetPreferenceAsBool(keyPtr, defaultValue));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetPreference(string key, int defaultValue)
    {
      return WithKey(key, keyPtr => AppPreferences_GetPreferenceAsInt(keyPtr, defaultValue));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetPreference(string key, float defaultValue)
    {
      return WithKey(key, keyPtr => AppPreferences_GetPreferenceAsFloat(keyPtr, defaultValue));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetPreference(string key, string defaultValue)
    {
      IntPtr keyPtr = Utils.PointerHelper.PointerFromString(key);
      IntPtr defaultPtr = Utils.PointerHelper.PointerFromString(defaultValue);
      try
      {
        IntPtr value = AppPreferences_GetPreferenceAsString(keyPtr, defaultPtr);
        // A zero pointer comes back as null; otherwise the native characters are copied into a new
        // managed string, read as ANSI up to the first zero byte.
        return value == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(value);
      }
      finally
      {
        // Both native copies are freed even when the native call or the string copy throws.
        Utils.PointerHelper.Free(keyPtr);
        Utils.PointerHelper.Free(defaultPtr);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetPreference(string key, [MarshalAs(UnmanagedType.U1)] bool defaultValue)
    {
      WithKey(key, keyPtr => AppPreferences_SetPreference(keyPtr, defaultValue));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetPreference(string key, int defaultValue)
    {
      WithKey(key, keyPtr => AppPreferences_SetPreference0(keyPtr, defaultValue));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetPreference(string key, float defaultValue)
    {
      WithKey(key, keyPtr => AppPreferences_SetPreference1(keyPtr, defaultValue));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetPreference(string key, string defaultValue)
    {
      IntPtr keyPtr = Utils.PointerHelper.PointerFromString(key);
      IntPtr valuePtr = Utils.PointerHelper.PointerFromString(defaultValue);
      try
      {
        // Key and value both go as native strings; unlike the typed setters this one does not use
        // WithKey, because two copies must be freed.
        AppPreferences_SetPreference2(keyPtr, valuePtr);
      }
      finally
      {
        Utils.PointerHelper.Free(keyPtr);
        Utils.PointerHelper.Free(valuePtr);
      }
    }
  }
}
