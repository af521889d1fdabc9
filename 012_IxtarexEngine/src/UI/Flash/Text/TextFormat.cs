using System.ComponentModel;
using System.Runtime;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using glitch.ps3;

namespace Ixtarex.Engine.UI.Flash.Text
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public partial struct TextFormat
  {
    public Color32 Color32
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Packs RGB as 0xRRGGBB without alpha. For example, r=0x12, g=0x34 and b=0x56 give
        // 0x123456.
        Color = (uint) ((value.r << 16) + (value.g << 8) + value.b);
        // Alpha is stored separately as a 0 to 1 fraction; a=128 gives about 0.502.
        Alpha = value.a / (float) byte.MaxValue;
      }
    }

    public uint Color
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        initIndividualColors(value);
      }
    }

    public string FontName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        initFont(value);
      }
    }

    public int FontSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        initSize(value);
        // Only a repeated size assignment resets MultiplyFontSize to 1. The first assignment
        // leaves it unchanged.
        if (SizeSpecified)
          MultiplyFontSize = 1f;
        // The flag is set after the check so that the first assignment is recognised.
        SizeSpecified = true;
      }
    }

    public int Leading
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        setLeading(value);
      }
    }

    public int LetterSpacing
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        initLetterSpacing(value);
      }
    }

    public TextFormatAlign Align
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        setHorAlign(value);
        HorAlign = value;
      }
    }

    public TextFormatVAlign Valign
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        setVerAlign(value);
        VerAlign = value;
      }
    }

    [ForceEnumList(ForceEnumListAttribute.ViewTypes.ShowAll)]
    public TextDirection Direction
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        setDirection(value);
      }
    }

    private string font;
    private int size;
    private uint color;
    private int leading;
    private int letterSpacing;
    private TextDirection direction;

    /// <summary>
    /// Whether a font size has been given; until one is, the field's own size stands.
    /// </summary>
    public bool SizeSpecified { get; private set; }

    /// <summary>
    /// The factor the field's font size is scaled by.
    /// </summary>
    public float MultiplyFontSize { get; set; }

    /// <summary>
    /// The text's opacity, from 0 to 1.
    /// </summary>
    public float Alpha { get; set; }

    public TextFormatAlign HorAlign { get; private set; }

    public TextFormatVAlign VerAlign { get; private set; }

    private void initIndividualColors(uint rgb)
    {
      color = rgb;
    }

    private void initFont(string name)
    {
      font = name;
    }

    private void initSize(int value)
    {
      size = value;
    }

    private void setLeading(int value)
    {
      leading = value;
    }

    private void initLetterSpacing(int value)
    {
      letterSpacing = value;
    }

    private void setHorAlign(TextFormatAlign value)
    {
      HorAlign = value;
    }

    private void setVerAlign(TextFormatVAlign value)
    {
      VerAlign = value;
    }

    private void setDirection(TextDirection value)
    {
      direction = value;
    }
  }
}
