/*
 * A control that shows a character token through three child clips: bg, render and chain.
 * SetCharacter picks frames by label. A null character gets the disabled look with no chain.
 * Otherwise render is enabled, the chain is shown, and bg shows either the dolphin label or a
 * background colour chosen by skin.
 */
using Game.Components;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using Ixtarex.Engine.UI.Controls;

namespace UserInterface.MovieClips
{
    public class CharacterUnlockToken : Ixtarex.Engine.UI.Controls.Control
    {
        public Ixtarex.Engine.UI.Flash.Display.MovieClip bg;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip render;

        public Ixtarex.Engine.UI.Flash.Display.MovieClip chain;
        
        public void SetCharacter(CharacterData character)
        {
            // A null character sets both render and bg to "disabled" and hides the chain. It
            // returns before any character field is read.
            if (character == null)
            {
                this.render.gotolabel("disabled", true);
                this.bg.gotolabel("disabled", true);
                
                this.chain.visible = false;
                return;
            }
            
            this.render.gotolabel("enabled", true);
            
            this.chain.visible = true;

            if (character.bIsDolp)
            {
                this.bg.gotolabel("dolphin", true);
            }
            else
            {
                // skin must be a valid index into CO_COSTUME_BACKGROUND_COLORS, or the lookup
                // fails before bg changes. The same skin is passed to bg as its "Skin" frame
                // variable, and bg is then ticked once.
                this.bg.gotolabel(GlobalConstantsManager.CO_COSTUME_BACKGROUND_COLORS[character.skin], true);
                this.bg.SetCurrentFrameVariable("Skin", character.skin);
                this.bg.Tick();
            }
        }
    }
}
