/*
 * Collapsible help entry that toggles between open and closed each time it is tapped. Closing
 * plays animation 0 on its content and 2 on the arrow, then subscribes SizeChanged to the
 * content's size notifications. Opening plays 3 and 1 and attaches three arrow-update handlers.
 * SizeChanged passes each content resize on to this item's own OnSizeChanged event.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System.Diagnostics.CodeAnalysis;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public partial class HelpSectionItem : Control
  {
    public MovieClip msk;
    public HelpSectionItemContent content;
    private TweenCancellationToken tweenCancellationToken;

    public event HelpSectionItemSizeChangedHandler OnSizeChanged;

    public bool isOpen { get; private set; }

    public HelpSectionItem(string title, string desc, bool isOpen = false)
    {
      this.MouseEnabled = true;
      // With MouseChildren off, taps on the title, arrow or text are reported on this item, so one
      // TouchTap handler covers the whole entry.
      this.MouseChildren = false;
      this.TouchTap += new TouchEventHandler(this.HelpSectionItem_TouchTap);
    }

    private void HelpSectionItem_TouchTap(object sender, TouchEventArgs touchEvent)
    {
      if (this.isOpen)
      {
        this.content.SbgmPlayStop(0, true);
        this.content.iconArrow.SbgmPlayStop(2, true);
        this.isOpen = false;
        this.content.OnSizeChanged += new BuiltComponentBase.SizeChangeDelegate(this.SizeChanged);
      }
      else
      {
        this.content.SbgmPlayStop(3, true);
        this.content.iconArrow.SbgmPlayStop(1, true);
        this.isOpen = true;
        // CurrentAnimation is read after SbgmPlayStop(1, true), so these handlers attach to
        // whichever animation that call left current.
        this.content.iconArrow.CurrentAnimation.OnUpdate += new MovieClip.UpdateEventHandler(this.OnArrowUpdate);
        this.content.iconArrow.CurrentAnimation.OnUpdate += new MovieClip.UpdateEventHandler(this.OnArrowUpdateSecond);
        this.content.iconArrow.CurrentAnimation.OnUpdate += new MovieClip.UpdateEventHandler(this.OnArrowUpdateThird);
      }
    }

    private void SizeChanged()
    {
      // With no subscribers the event is null, and calling it would throw.
      if (this.OnSizeChanged == null)
        return;
      this.OnSizeChanged(this);
    }

    private void OnArrowUpdate(object a)
    {
    }

    private void OnArrowUpdateSecond(object a)
    {
    }

    private void OnArrowUpdateThird(object a)
    {
    }

    private void OnArrowUpdateFourth(object a)
    {
    }

    /// <summary>
    /// Receives the item itself, so a listener can tell which entry changed size.
    /// </summary>
    public delegate void HelpSectionItemSizeChangedHandler(HelpSectionItem sender);
  }
}
