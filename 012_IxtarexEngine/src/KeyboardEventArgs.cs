using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  /// <summary>
  /// Carries screen size and the keyboard's position and size. Every property is write-only, so the
  /// code raising the event fills in all values.
  /// </summary>
  public class KeyboardEventArgs
  {
    private int screenWidth;
    private int screenHeight;
    private int keyboardX;
    private int keyboardY;
    private int keyboardWidth;
    private int keyboardHeight;
    /// <summary>
    /// The ratios are stored apart from the integer coordinates, not computed from them here, so
    /// each must be set on its own.
    /// </summary>
    private float keyboardXRatio;
    private float keyboardYRatio;

    public int ScreenWidth
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public int ScreenHeight
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public int KeyboardX
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public int KeyboardY
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public int KeyboardWidth
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public int KeyboardHeight
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public float KeyboardXRatio
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public float KeyboardYRatio
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyboardEventArgs()
    {
    }
  }
}
