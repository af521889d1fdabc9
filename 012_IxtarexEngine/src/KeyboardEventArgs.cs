using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  /// <summary>
  /// Carries screen size and the keyboard's position and size; the code raising the event fills in
  /// all values.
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
      get { return screenWidth; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        screenWidth = value;
      }
    }

    public int ScreenHeight
    {
      get { return screenHeight; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        screenHeight = value;
      }
    }

    public int KeyboardX
    {
      get { return keyboardX; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        keyboardX = value;
      }
    }

    public int KeyboardY
    {
      get { return keyboardY; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        keyboardY = value;
      }
    }

    public int KeyboardWidth
    {
      get { return keyboardWidth; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        keyboardWidth = value;
      }
    }

    public int KeyboardHeight
    {
      get { return keyboardHeight; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        keyboardHeight = value;
      }
    }

    public float KeyboardXRatio
    {
      get { return keyboardXRatio; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        keyboardXRatio = value;
      }
    }

    public float KeyboardYRatio
    {
      get { return keyboardYRatio; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        keyboardYRatio = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyboardEventArgs()
    {
    }

    /// <summary>
    /// The keyboard's size, then its position, then the screen's size, as the input manager passes
    /// them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyboardEventArgs(int keyboardWidth, int keyboardHeight, int keyboardX, int keyboardY, int screenWidth, int screenHeight)
    {
      this.keyboardWidth = keyboardWidth;
      this.keyboardHeight = keyboardHeight;
      this.keyboardX = keyboardX;
      this.keyboardY = keyboardY;
      this.screenWidth = screenWidth;
      this.screenHeight = screenHeight;
    }

    /// <summary>
    /// The type of the display-list event told to the stage's listeners when a key goes down.
    /// </summary>
    public const string KEY_DOWN = "keyDown";
  }
}
