/*
 * Level-end gold text field that can switch from its normal look to a rendered image. ShowRender
 * hides both background halves and the currency icon and shows the render clip. It then paints
 * that clip with the piggybank render texture from the global GameController.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class LevelEndPiggyGold : UITextField
  {
    public MovieClip bgLeft;
    public MovieClip bgRight;
    public MovieClip iconSC;
    public MovieClip render;
    private GameObject piggyObject;
    private EmbeddedAnimatorComponent animator;

    internal void ShowRender()
    {
      this.render.Visible = true;
      this.bgLeft.Visible = false;
      this.bgRight.Visible = false;
      this.iconSC.Visible = false;
      // No entity modules are passed, only the texture.
      this.render.Paint(GameController.Controller.RenderTextureManager.GetRenderTexture(RenderTextureType.Piggybank), (IModulesForEntities) null);
    }
  }
}
