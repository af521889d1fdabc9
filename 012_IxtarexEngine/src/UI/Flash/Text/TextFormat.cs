/*
 * Carries the character formatting for Flash text: font, size with a scale factor, colour plus a
 * separate 0 to 1 opacity, leading, letter spacing, horizontal and vertical alignment, direction,
 * and bold and italic flags with toggles. The public setters route through small private helpers
 * that write the backing fields, and the getters read those fields back. The Color32 setter and
 * the constructors also derive Alpha from the colour's alpha byte. Because this is a struct, a
 * setter called on a copy leaves the original unchanged.
 */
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
        Color = value;
        // Alpha is also kept as a 0 to 1 fraction; a=128 gives about 0.502.
        Alpha = value.a / (float) byte.MaxValue;
      }
    }

    public Color32 Color
    {
      get
      {
        return color;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // This stores the colour only. Unlike Color32, it leaves Alpha as it was.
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
        // The first time a size is set, SizeSpecified is false, so the multiplier is kept and the
        // flag turns on. Every later set resets MultiplyFontSize to 1.
        initSize(value);
        if (SizeSpecified)
          MultiplyFontSize = 1f;
        SizeSpecified = true;
      }
    }

    public int Leading
    {
      get
      {
        return leading;
      }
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
      get
      {
        return HorAlign;
      }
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

    /// <summary>
    /// A format with every value given; a uint colour is Flash's 0xRRGGBB, drawn opaque.
    /// </summary>
    public TextFormat(string font, int size, uint color, TextFormatAlign align, TextFormatVAlign vAlign, int leading, int letterspacing)
      : this(font, size, new Color32((byte) (color >> 16), (byte) (color >> 8), (byte) color, byte.MaxValue), align, vAlign, leading, letterspacing)
    {
    }

    public TextFormat(string font, int size, Color32 color, TextFormatAlign align, TextFormatVAlign vAlign, int leading, int letterspacing)
      : this()
    {
      // this() has already zeroed every field and auto-property, so SizeSpecified stays false,
      // MultiplyFontSize is 0, and Bold and Italic are off.
      this.font = font;
      this.size = size;
      this.color = color;
      HorAlign = align;
      VerAlign = vAlign;
      this.leading = leading;
      this.letterSpacing = letterspacing;
      // An alpha byte of 255 gives 1, and 0 gives 0. The uint constructor always passes 255.
      Alpha = color.A / (float) byte.MaxValue;
    }

    public string Font
    {
      get
      {
        return font;
      }
    }

    public int Size
    {
      get
      {
        return size;
      }
      set
      {
        // This writes the size directly, unlike FontSize, so SizeSpecified and MultiplyFontSize
        // stay as they were.
        size = value;
      }
    }

    public TextFormatVAlign VAlign
    {
      get
      {
        return VerAlign;
      }
    }

    public int Letterspacing
    {
      get
      {
        return letterSpacing;
      }
    }

    public bool Bold { get; set; }

    public bool ToggleBold { get; set; }

    public bool Italic { get; set; }

    public bool ToggleItalic { get; set; }

    /// <summary>
    /// Whether the format carries nothing to apply: no font and no size.
    /// </summary>
    public static bool IsNullOrEmpty(TextFormat textFormat)
    {
      // Only both missing counts as empty. A font with size 0, or size 12 with no font, is not
      // empty.
      return string.IsNullOrEmpty(textFormat.font) && textFormat.size <= 0;
    }

    private string font;
    private int size;
    private Color32 color;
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

    private void initIndividualColors(Color32 rgb)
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
