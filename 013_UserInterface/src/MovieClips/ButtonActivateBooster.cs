/*
 * Booster activation button that holds its background and icon clips, a slot amount display, the
 * booster type and an infinite flag. The constructor does no setup.
 */
using Game;
using Game.Boosters;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System.Diagnostics.CodeAnalysis;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class ButtonActivateBooster : UIButton
  {
    public MovieClip bg;
    public MovieClip icon;
    public BoosterSlotAmount boosterSlotAmount;
    public bool IsInfinite;
    private int amount;

    public BoosterType BoosterType { get; set; }

    /// <summary>
    /// Only this class can write the count, while subclasses may set IsLocked.
    /// </summary>
    public int Amount
    {
      get { return this.amount; }
      private set { this.amount = value; }
    }

    public bool IsLocked { get; protected set; }

    public ButtonActivateBooster()
    {
    }
  }
}
