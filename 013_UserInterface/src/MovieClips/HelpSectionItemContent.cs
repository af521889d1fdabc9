/*
 * Content clip of a help entry, holding a divider line, the arrow that HelpSectionItem animates,
 * and title and description text fields.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System.Diagnostics.CodeAnalysis;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class HelpSectionItemContent : Control
  {
    public MovieClip line;
    public MovieClip iconArrow;
    public Textfield textTitle;
    public Textfield textDesc;

    public HelpSectionItemContent()
    {
    }
  }
}
